/*
 * Spawns random person prefabs and a target prefab at random points inside a box set by center and
 * size. Start places four people. While Q is held, each frame removes "Diana" objects and adds a
 * person. While E is held, people and targets are removed and SpawnDianas is scheduled one second
 * later. SpawnDianas places a target only while numDianas is 0, which DeleteAllTag resets.
 */
using System;
using UnityEngine;

public class SpawnObjetos : MonoBehaviour
{
    public Vector3 center;
    public Vector3 size;
    public GameObject[] personaSinPrefab;
    public GameObject[] personaConPrefab;
    public GameObject dianaPrefab;
    int numDianas = 0;
    int numPersonas = 0;

    // Start is called before the first frame update
    void Start()
    {
        SpawnPersonas();
        SpawnPersonas();
        SpawnPersonas();
        SpawnPersonas();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKey("q"))
        {
            DeleteAllTag("Diana");
            SpawnPersonas();
        }
        if (Input.GetKey("e"))
        {
            DeleteAllTag("Persona");
            DeleteAllTag("Target");
            if(numDianas == 0){
                Invoke("SpawnDianas", 1);
            }
        }
    }

    private bool diana = true;

    public void SpawnPersonas()
    {
        // With size (10, 4, 6), x falls in [-5, 5] and z in [-3, 3] around center, one unit above
        // center.y.
        Vector3 pos = center + new Vector3(UnityEngine.Random.Range(-size.x / 2, size.x / 2), 1, UnityEngine.Random.Range(-size.z / 2, size.z / 2));

        // Integer Random.Range excludes its upper bound, so this is 0 or 1, choosing between the
        // two prefab arrays.
        int persona = UnityEngine.Random.Range(0, 2);
        if (persona == 0)
        {
            int prefab = UnityEngine.Random.Range(0, personaSinPrefab.GetLength(0));
            Instantiate(personaSinPrefab[prefab], pos, Quaternion.identity);
        }
        else
        {
            int prefab = UnityEngine.Random.Range(0, personaConPrefab.GetLength(0));
            Instantiate(personaConPrefab[prefab], pos, Quaternion.identity);
        }
        numPersonas++;
    }

    public void SpawnDianas()
    {
        if (numDianas == 0 && diana)
        {
            // Height is picked between center.y and center.y + size.y.
            Vector3 pos = center + new Vector3(UnityEngine.Random.Range(-size.x / 2, size.x / 2), UnityEngine.Random.Range(0, size.y), UnityEngine.Random.Range(-size.z / 2, size.z / 2));
            Instantiate(dianaPrefab, pos, Quaternion.identity);
            numDianas++;
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = new Color(1, 0, 0, 0.5f);
        // Draws the spawn box as a translucent red cube when the object is selected in the editor.
        Gizmos.DrawCube(center, size);
    }

    private void DeleteAllTag(string tag)
    {
        // Counters and the diana flag are reset on every call, whatever the tag.
        numPersonas = 0;
        numDianas = 0;
        diana = true;
        GameObject[] gameObjects = GameObject.FindGameObjectsWithTag(tag);

        foreach (GameObject gameObject in gameObjects)
        {
            Destroy(gameObject);
        }
    }
}

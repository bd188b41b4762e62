/*
 * Moves an object back and forth along world z between minZ and maxZ, pausing waitingTime seconds
 * at each end. UpdateTarget keeps one tagged helper object as the goal. It places the goal at a
 * random end first and at the opposite end after each arrival. PatrolToTarget walks toward the
 * goal frame by frame, snaps onto its z, flips the goal, waits and starts itself again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PersonPatrol : MonoBehaviour
{
    public float minZ;
    public float maxZ;
    public float speed = 1f;
    public float waitingTime = 2f;

    private GameObject _target;

    // Start is called before the first frame update
    void Start()
    {
        UpdateTarget();
        StartCoroutine("PatrolToTarget");
    }

    // Update is called once per frame
    void Update()
    {
    }

    void UpdateTarget(){
        if (_target == null){
            _target = new GameObject("Target");
            _target.tag = "Target";
            // Integer Random.Range excludes the upper bound, so this picks 0 or 1 with equal odds.
            if (Random.Range(0, 2) == 0 ){
                _target.transform.position = new Vector3(transform.position.x, transform.position.y, minZ);
            }else{
                _target.transform.position = new Vector3(transform.position.x, transform.position.y, maxZ);
            }
        }else{
            // Exact equality holds because the goal's z is only ever set to exactly minZ or maxZ.
            if ( _target.transform.position.z == minZ) {
                _target.transform.position = new Vector3(transform.position.x, transform.position.y, maxZ);
            }else if (_target.transform.position.z == maxZ){
                _target.transform.position = new Vector3(transform.position.x, transform.position.y, minZ);
            }
        }
    }

    IEnumerator PatrolToTarget(){
        // The direction is in world space, whatever the walker's rotation. Arrival means being
        // within 0.05 units.
        while (Vector3.Distance(transform.position, _target.transform.position) > 0.05f) {
            Vector3 direction = _target.transform.position - transform.position;
            transform.Translate(direction.normalized * speed * Time.deltaTime, Space.World);

            yield return null;
        }

        // Target reached
        Debug.Log("Target reached");

        // Reset the object's position
        transform.position = new Vector3(transform.position.x, transform.position.y, _target.transform.position.z);

        // Update the target
        UpdateTarget();
        Debug.Log("Waiting for " + waitingTime + " seconds");
        yield return new WaitForSeconds(waitingTime);
        
        StartCoroutine("PatrolToTarget");

    }
}

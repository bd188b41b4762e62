/*
 * Builds the whole scene in the constructor, in three stages. First come the prefabs: two person
 * variants, a target, a mask projectile and a shell. These are taken out of the running scene so
 * that only their Instantiate copies run. Second is the turret, whose ControlTorreta gets the
 * pivot, the support, the fire point and the projectile that args picks. Last are the socket,
 * dispatcher and spawner objects, and the spawner is handed the person and target prefabs. Each
 * GameObject joins the scene as soon as it is constructed, which is why the prefabs need the
 * explicit Scene.Prefab step.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// The game's scene as the editor holds it, built in code. Art is a blank placeholder: plain
/// materials and renderers, no meshes. "manual" also aims Pivote with Movimiento; "shell" makes
/// the shell the turret's projectile.
/// </summary>
public class Escena
{
    public GameObject pivote, soporte, spawner, personaSinPrefab, personaConPrefab, dianaPrefab, mascarillaPrefab, shellPrefab;
    /// <summary>
    /// These are shared instances: the worn mask in both person prefabs and the projectile's
    /// renderer use the same mascarilla object, and the projectile and the shell are also handed it
    /// as a field.
    /// </summary>
    public Material piel = new Material { name = "piel" }, mascarilla = new Material { name = "mascarilla" }, mascarillaColor = new Material { name = "mascarillaColor" };

    public Escena(params string[] args)
    {
        personaSinPrefab = Persona(false);
        personaConPrefab = Persona(true);

        dianaPrefab = new GameObject("Diana") { tag = "Diana" };
        dianaPrefab.AddComponent<SphereCollider>();

        mascarillaPrefab = new GameObject("Mascarilla");
        mascarillaPrefab.AddComponent<Rigidbody>();
        // Radius 0.2 against the face sphere's 0.3 means an overlap starts once the two centres
        // are less than 0.5 apart.
        mascarillaPrefab.AddComponent<SphereCollider>().radius = 0.2f;
        Mascarilla proyectil = mascarillaPrefab.AddComponent<Mascarilla>();
        proyectil.mascarilla = mascarilla;
        proyectil.mascarillaColor = mascarillaColor;
        // The renderer sits two levels down, on mask2 then default, both at the projectile's
        // origin; Hijo returns the child, so the inner call's result is the parent for the outer
        // one.
        Hijo(Hijo(mascarillaPrefab, "mask2", Vector3.zero), "default", Vector3.zero).AddComponent<MeshRenderer>().material = mascarilla;

        shellPrefab = new GameObject("Shell");
        shellPrefab.AddComponent<Rigidbody>().useGravity = false;
        shellPrefab.AddComponent<SphereCollider>().radius = 0.1f;
        ShellBallistics shell = shellPrefab.AddComponent<ShellBallistics>();
        shell.ballisticCoefficient = 0.45;
        shell.bulletWeigth = 0.0097;
        shell.bulletDiameter = 0.308;
        shell.bulletLength = 1.2;
        shell.muzzleVelocity = 2800;
        shell.barrelTwist = 10;
        shell.temperature = 59;
        shell.airPressure = 29.92;
        shell.currentLatitude = 40;
        shell.mascarilla = mascarilla;

        // Runs after every prefab is fully built, because Prefab unlists the object and its
        // children as they are at the call; a child added later would stay in the running scene.
        foreach (GameObject prefab in new[] { personaSinPrefab, personaConPrefab, dianaPrefab, mascarillaPrefab, shellPrefab })
            Scene.Prefab(prefab);

        pivote = new GameObject("Pivote");
        pivote.transform.position = new Vector3(0, 1.5f, 0);
        soporte = new GameObject("Soporte");
        soporte.transform.position = new Vector3(0, 1, 0);
        // ShootPoint is one unit along the pivot's local +X, so it starts at world (1, 1.5, 0) and
        // swings with the pivot as the pivot turns.
        GameObject shootPoint = Hijo(pivote, "ShootPoint", new Vector3(1, 0, 0));
        ControlTorreta torreta = pivote.AddComponent<ControlTorreta>();
        torreta.torreta = pivote.transform;
        torreta.soporte = soporte.transform;
        torreta._firePoint = shootPoint.transform;
        // Contains matches whole arguments exactly, so only the word shell selects shellPrefab;
        // any other arguments, or none, give the mask.
        torreta.projectilePrefab = args.Contains("shell") ? shellPrefab : mascarillaPrefab;
        if (args.Contains("manual"))
        {
            Movimiento movimiento = pivote.AddComponent<Movimiento>();
            movimiento.torreta = pivote.transform;
            movimiento.soporte = soporte.transform;
        }

        new GameObject("Socket").AddComponent<SocketFloat>();
        new GameObject("Dispatcher").AddComponent<UnityMainThreadDispatcher>();

        // The spawn box lies in front of the turret, along +X.
        spawner = new GameObject("Spawner");
        SpawnObjetos spawn = spawner.AddComponent<SpawnObjetos>();
        spawn.center = new Vector3(10, 0, 0);
        spawn.size = new Vector3(6, 3, 8);
        spawn.personaSinPrefab = new[] { personaSinPrefab };
        spawn.personaConPrefab = new[] { personaConPrefab };
        spawn.dianaPrefab = dianaPrefab;
    }

    GameObject Persona(bool conMascarilla)
    {
        GameObject persona = new GameObject("Persona") { tag = "Persona" };
        PersonPatrol patrol = persona.AddComponent<PersonPatrol>();
        patrol.minZ = -3;
        patrol.maxZ = 3;
        GameObject cara = Hijo(persona, "Cara", new Vector3(0, 0.5f, 0));
        cara.AddComponent<SphereCollider>().radius = 0.3f;
        cara.AddComponent<MeshRenderer>().material = piel;
        GameObject puesta = Hijo(cara, "Mascarilla", Vector3.zero);
        puesta.AddComponent<MeshRenderer>().material = mascarilla;
        // This flag is the only difference between the two variants; the face collider and the
        // skin renderer are the same in both.
        puesta.SetActive(conMascarilla);
        return persona;
    }

    /// <summary>
    /// Parents through the parent property, which keeps the child's world pose, and only then sets
    /// localPosition, so the offset is relative to the parent whatever its pose; in the other order
    /// the offset would end up as a world position.
    /// </summary>
    static GameObject Hijo(GameObject padre, string name, Vector3 localPosition)
    {
        GameObject hijo = new GameObject(name);
        hijo.transform.parent = padre.transform;
        hijo.transform.localPosition = localPosition;
        return hijo;
    }
}

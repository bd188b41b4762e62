/*
 * Projectile tests put a copy straight onto each target, so a single 0.02 s frame settles the
 * contact. Masks are checked against a face, a target and a bare collider. Shells are checked for
 * drag and gravity, for per-second sideways drift, and for masking a face.
 */
using UnityEngine;
using Xunit;

public class MascarillaTests : Juego
{
    static GameObject Proyectil(GameObject prefab, Vector3 at) => Object.Instantiate(prefab, at, Quaternion.identity);

    [Fact]
    public void MasksAFaceSticksToATargetAndIsRemovedByAnythingElse()
    {
        GameObject persona = Proyectil(escena.personaSinPrefab, new Vector3(0, 1, -20));
        Transform cara = persona.transform.GetChild(0);
        GameObject alaCara = Proyectil(escena.mascarillaPrefab, cara.position);
        GameObject diana = Proyectil(escena.dianaPrefab, new Vector3(0, 1, 20));
        GameObject alaDiana = Proyectil(escena.mascarillaPrefab, diana.transform.position);
        GameObject muro = new GameObject("Muro");
        muro.transform.position = new Vector3(-20, 1, 0);
        muro.AddComponent<SphereCollider>();
        GameObject alMuro = Proyectil(escena.mascarillaPrefab, muro.transform.position);
        // One step is enough for all three masks, since each starts inside what it hits.
        Frames(1);

        Assert.False(alaCara.inScene);
        // A mask that hits a face leaves the scene and turns on the face's first child.
        Assert.True(cara.GetChild(0).gameObject.activeSelf);

        // A mask that hits a target becomes its child, loses its physics components and takes
        // mascarillaColor on the renderer two levels below it.
        Assert.Same(diana.transform, alaDiana.transform.parent);
        Assert.Null(alaDiana.GetComponent<Rigidbody>());
        Assert.Null(alaDiana.GetComponent<SphereCollider>());
        Assert.Same(escena.mascarillaColor, alaDiana.transform.GetChild(0).GetChild(0).GetComponent<MeshRenderer>().material);

        Assert.False(alMuro.inScene);
    }
}

public class ShellBallisticsTests : Juego
{
    public ShellBallisticsTests() : base("shell") { }

    [Fact]
    public void FiredShellSlowsFromDragAndFalls()
    {
        Input.SetMouseButtonDown(0);
        Frames(3);
        Rigidbody shell = Assert.Single(Copias("Shell(Clone)")).GetComponent<Rigidbody>();
        Vector3 antes = shell.velocity;
        Frames(10);
        // The first speed over 40 rules out a shell that has barely moved. Both axes dropping over
        // 10 frames shows drag and a fall below zero vertical speed.
        Assert.True(antes.x > 40 && shell.velocity.x < antes.x);
        Assert.True(shell.velocity.y < antes.y && shell.velocity.y < 0);
    }

    [Fact]
    public void ShellEnabledAfterALongFrameFallsAndDriftsPerSecond()
    {
        // Set on the prefab before copying, so the copy drifts 1 unit per second.
        escena.shellPrefab.GetComponent<ShellBallistics>().spinV = 1;
        // The 0.1 s frame comes before the shell exists, so the shell sees only the 50 frames of
        // 0.02 s that follow, which make 1 s.
        Scene.Step(0.1f);
        GameObject shell = Object.Instantiate(escena.shellPrefab, new Vector3(-50, 100, -50), Quaternion.identity);
        Frames(50);
        // After 1 s of gravity the vertical speed is about −9.8, and the range allows ±0.5.
        Assert.InRange(shell.GetComponent<Rigidbody>().velocity.y, -10.3f, -9.3f);
        // Drift of spinV × 1 s = 1 takes x from −50 to about −49.
        Assert.InRange(shell.transform.position.x, -49.05f, -48.95f);
    }

    [Fact]
    public void ShellIntoAFaceIsRemovedAndMasksIt()
    {
        GameObject persona = Object.Instantiate(escena.personaSinPrefab, new Vector3(0, 1, -20), Quaternion.identity);
        Transform cara = persona.transform.GetChild(0);
        GameObject shell = Object.Instantiate(escena.shellPrefab, cara.position, Quaternion.identity);
        Frames(1);
        Assert.False(shell.inScene);
        // A shell into a face gives the face mascarilla, not the mascarillaColor a mask leaves on
        // a target.
        Assert.Same(escena.mascarilla, cara.GetComponent<MeshRenderer>().material);
    }
}

/*
 * Tests for walkers and for what keys spawn. The patrol test lets an instance reach one end of its
 * Z range, holds through most of the wait, then waits for the opposite end. The spawn test counts
 * tagged objects after start, after key E and after key Q.
 */
using UnityEngine;
using Xunit;

public class PersonPatrolTests : Juego
{
    [Fact]
    public void WalkerReachesAnEndWaitsThenWalksToTheOther()
    {
        Transform persona = Object.Instantiate(escena.personaSinPrefab, new Vector3(30, 1, 0), Quaternion.identity).transform;
        PersonPatrol patrol = persona.GetComponent<PersonPatrol>();
        // Exact equality works only if the walker is set onto minZ or maxZ rather than passing
        // near them; 300 frames gives it 6 s.
        Assert.True(Hasta(() => persona.position.z == patrol.minZ || persona.position.z == patrol.maxZ, 300));
        float extremo = persona.position.z;
        // This stops five frames (0.1 s) short of the wait's end: with waitingTime 2 it steps 100
        // − 5 = 95 frames.
        Frames((int)(patrol.waitingTime / 0.02f) - 5);
        Assert.Equal(extremo, persona.position.z);
        float otro = extremo == patrol.minZ ? patrol.maxZ : patrol.minZ;
        Assert.True(Hasta(() => persona.position.z == otro, 400));
        // A second walker, turned 90° about Y, must still reach an end of the same Z range; limits
        // are read from the first walker's component.
        Transform girada = Object.Instantiate(escena.personaSinPrefab, new Vector3(-30, 1, 0), Quaternion.Euler(0, 90, 0)).transform;
        Assert.True(Hasta(() => girada.position.z == patrol.minZ || girada.position.z == patrol.maxZ, 300));
    }
}

public class SpawnObjetosTests : Juego
{
    static int Con(string tag) => GameObject.FindGameObjectsWithTag(tag).Length;

    [Fact]
    public void StartSpawnsFourKeyESwapsThemForOneTargetKeyQAddsPeople()
    {
        Assert.Equal(4, Con("Persona"));
        Frames(1);
        Assert.Equal(4, Con("Target"));
        Input.SetKey("e");
        Frames(1);
        Assert.Equal(0, Con("Persona") + Con("Target") + Con("Diana"));
        // 51 frames at 0.02 s make 1.02 s before exactly one Diana copy is expected.
        Frames(51);
        Assert.Single(Copias("Diana(Clone)"));
        for (int i = 0; i < 3; i++)
        {
            Input.SetKey("q");
            Frames(1);
        }
        Assert.Equal(0, Con("Diana"));
        Assert.Equal(3, Con("Persona"));
    }
}

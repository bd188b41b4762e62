/*
 * Turret tests. A click must fire one mask from ShootPoint. With the "manual" argument, the
 * Vertical and Mouse X axes must turn the pivot, and the support's yaw, up to their limits.
 */
using UnityEngine;
using Xunit;

public class ControlTorretaTests : Juego
{
    [Fact]
    public void ClickFiresOneCopyAtTheFirePointAlongItsRight()
    {
        Transform firePoint = GameObject.Find("ShootPoint").transform;
        Input.SetMouseButtonDown(0);
        Frames(1);
        GameObject copia = Assert.Single(Copias("Mascarilla(Clone)"));
        // The copy must start at the fire point within three decimals.
        Assert.Equal(0, Vector3.Distance(firePoint.position, copia.transform.position), 3);
        Frames(1);
        Vector3 velocity = copia.GetComponent<Rigidbody>().velocity;
        ControlTorreta torreta = escena.pivote.GetComponent<ControlTorreta>();
        // The force applies over one 0.02 s step, so velocity is shootForce × 0.02 / mass:
        // shootForce 500 and mass 1 give 10 along x.
        Assert.Equal(torreta.shootForce * 0.02f / copia.GetComponent<Rigidbody>().mass, velocity.x, 3);
        Assert.Equal(0, velocity.z, 3);
        Assert.Single(Copias("Mascarilla(Clone)"));
    }
}

public class MovimientoTests : Juego
{
    /// <summary>
    /// Passes "manual" to Escena, which puts Movimiento in charge of the turret.
    /// </summary>
    public MovimientoTests() : base("manual") { }

    [Fact]
    public void VerticalAndMouseXTurnToTheirClamps()
    {
        Movimiento movimiento = escena.pivote.GetComponent<Movimiento>();
        for (int i = 0; i < 20; i++)
        {
            Input.SetAxisRaw("Vertical", 1);
            Frames(1);
        }
        // Twenty frames of full input reach the clamp. A limit zMax reads back as 360 − zMax, e.g.
        // 30 reads as 330.
        Assert.True(Cerca(360 - movimiento.zMax, escena.pivote.transform.localEulerAngles.z));
        for (int i = 0; i < 20; i++)
        {
            Input.SetAxisRaw("Mouse X", 1);
            Frames(1);
        }
        Assert.True(Cerca(360 - movimiento.yMax, escena.pivote.transform.localEulerAngles.y));
        Assert.True(Cerca(360 - movimiento.yMax, escena.soporte.transform.localEulerAngles.y));
        // Roll must keep its clamp while the yaw input turns.
        Assert.True(Cerca(360 - movimiento.zMax, escena.pivote.transform.localEulerAngles.z));
    }
}

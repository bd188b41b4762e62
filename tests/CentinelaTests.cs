using UnityEngine;
using Xunit;

public class CentinelaTests : Juego
{
    // Both turret and support at that Y; each pass takes about 10 s and each pause 2 s.
    bool Alcanza(float y) => Hasta(() => Cerca(y, escena.pivote.transform.eulerAngles.y) && Cerca(y, escena.soporte.transform.eulerAngles.y), 800);

    [Fact]
    public void C1SweepsBetweenTheLimitsAndC0StopsAtZero()
    {
        Enviar("C@1&");
        Assert.True(Alcanza(90));
        Assert.True(Alcanza(270));
        Assert.True(Alcanza(90));
        Enviar("C@0&");
        Assert.True(Alcanza(0));
        Frames(100);
        Assert.True(Cerca(0, escena.pivote.transform.eulerAngles.y));
    }
}

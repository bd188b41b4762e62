/*
 * Drives the turret through the TCP port with tokens of the form letter@values&. Each test waits
 * on the pivot's turn, or on the log, before checking the result, because tokens are read off the
 * socket's thread. The tests cover aiming, invalid and incomplete tokens, firing, and a token
 * split over two writes.
 */
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

public class SocketFloatTests : Juego
{
    Transform Pivote => escena.pivote.transform;

    [Fact]
    public void MAimsTurretAndSupport()
    {
        Enviar("M@310,550&");
        Assert.True(Hasta(() => Pivote.eulerAngles.y > 1));
        // M@310,550 gives the pivot yaw 126.5 and roll 253. The support gets only the yaw.
        Assert.True(Cerca(126.5f, Pivote.eulerAngles.y) && Cerca(253, Pivote.eulerAngles.z) && Cerca(0, Pivote.eulerAngles.x));
        Vector3 soporte = escena.soporte.transform.eulerAngles;
        Assert.True(Cerca(126.5f, soporte.y) && Cerca(0, soporte.z) && Cerca(0, soporte.x));
    }

    [Fact]
    public void InvalidTokenIsLoggedAndTheNextCommandStillWorks()
    {
        Enviar("M@abc,1&M@310,550&");
        Assert.True(Hasta(() => Pivote.eulerAngles.y > 1));
        Assert.Contains("Invalid token received: M@abc,1", log.ToString());
    }

    [Fact]
    public void DFiresOneCopyOnlyForOne()
    {
        // The turn from the M token that follows shows D@0 was already read, so the empty check
        // below is meaningful.
        Enviar("D@0&M@310,550&");
        Assert.True(Hasta(() => Pivote.eulerAngles.y > 1));
        Assert.Empty(Copias("Mascarilla(Clone)"));
        Enviar("D@1&");
        // The check after two more frames shows that D@1 fires once and does not fire every frame.
        Assert.True(Hasta(() => Copias("Mascarilla(Clone)").Length > 0));
        Frames(2);
        Assert.Single(Copias("Mascarilla(Clone)"));
    }

    [Fact]
    public void TokenWithoutCommaIsIgnoredAndASplitTokenArrivesWhole()
    {
        Enviar("M@1&");
        Assert.True(Hasta(() => log.ToString().Contains("Invalid token received: M@1")));
        using (TcpClient client = new TcpClient("127.0.0.1", 13000))
        {
            client.GetStream().Write(Encoding.UTF8.GetBytes("M@310,"));
            // The pause makes the halves likely to arrive as separate reads, which must be joined
            // before the & ends the token.
            Thread.Sleep(100);
            client.GetStream().Write(Encoding.UTF8.GetBytes("550&"));
            Assert.True(Hasta(() => Pivote.eulerAngles.y > 1));
        }
        Assert.True(Cerca(126.5f, Pivote.eulerAngles.y));
    }
}

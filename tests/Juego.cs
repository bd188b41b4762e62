using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

// The stand-in holds one scene, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds the game's scene as the start does, runs its first frame, and quits at the end, which
/// frees port 13000 for the next test. The log is kept in `log`.
/// </summary>
public abstract class Juego : IDisposable
{
    protected readonly Escena escena;
    protected readonly StringWriter log = new StringWriter();

    protected Juego(params string[] args)
    {
        Console.SetOut(TextWriter.Synchronized(log));
        escena = new Escena(args);
        Frames(1);
    }

    public void Dispose() => Scene.Quit();

    protected static void Frames(int n)
    {
        for (int i = 0; i < n; i++)
            Scene.Step(0.02f);
    }

    // Steps frames, leaving the socket's thread time to run, until the condition holds.
    protected static bool Hasta(Func<bool> condition, int frames = 1000)
    {
        for (int i = 0; i < frames && !condition(); i++)
        {
            Scene.Step(0.02f);
            Thread.Sleep(1);
        }
        return condition();
    }

    protected static void Enviar(string commands)
    {
        using (TcpClient client = new TcpClient("127.0.0.1", 13000))
            client.GetStream().Write(Encoding.UTF8.GetBytes(commands));
    }

    protected static GameObject[] Copias(string name) => Scene.objects.Where(g => g.name == name).ToArray();

    // Angles read in 0..360: 359.999 is near 0.
    protected static bool Cerca(float expected, float actual)
    {
        float d = Math.Abs(actual - expected) % 360;
        return Math.Min(d, 360 - d) < 0.01f;
    }
}

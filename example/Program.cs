using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

/// <summary>
/// Does Unity's part: builds the scene and runs its frames in real time, 50 a second, until
/// "quit" or the end of standard input. Each line read applies to the next frame.
/// </summary>
public static class Program
{
    static readonly ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
    static volatile bool ended;

    public static void Main(string[] args)
    {
        new Escena(args);
        new Thread(Leer) { IsBackground = true }.Start();
        Stopwatch clock = Stopwatch.StartNew();
        for (long frame = 1; ; frame++)
        {
            bool quit = ended;
            while (lines.TryDequeue(out string line))
                quit |= !Aplicar(line.Trim());
            if (quit)
                break;
            Scene.Step(0.02f);
            Thread.Sleep((int)Math.Max(0, frame * 20 - clock.ElapsedMilliseconds));
        }
        Scene.Quit();
    }

    static void Leer()
    {
        string line;
        while ((line = Console.ReadLine()) != null)
            lines.Enqueue(line);
        ended = true;
    }

    // click, key K, axis NAME VALUE, select NAME, scene, quit.
    static bool Aplicar(string line)
    {
        string[] words = line.Split(' ');
        string rest = line.Substring(line.IndexOf(' ') + 1);
        switch (words[0])
        {
            case "click":
                Input.SetMouseButtonDown(0);
                break;
            case "key":
                Input.SetKey(rest);
                break;
            case "axis":
                Input.SetAxisRaw(rest.Substring(0, rest.LastIndexOf(' ')), float.Parse(words[words.Length - 1], CultureInfo.InvariantCulture));
                break;
            case "select":
                // The editor draws the selected object's gizmos.
                GameObject.Find(rest)?.SendMessageUpwards("OnDrawGizmosSelected", null);
                break;
            case "scene":
                Scene.Render();
                break;
            case "quit":
                return false;
        }
        return true;
    }
}

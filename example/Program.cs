using System;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The host's part: loads the boot scene, runs frames through the engine stand-in and prints what it shows.
/// Arguments: [frames=300] [Assets folder=./Assets].
/// </summary>
static class Program
{
    static int Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : 300;
        if (args.Length > 1) Application.dataPath = args[1];
        const float dt = 1f / 30f;
        SceneManager.LoadScene("Boot");
        int n = 0;
        for (; n < frames && !Application.isQuitRequested; n++)
        {
            EngineLoop.Step(dt);
            Thread.Sleep((int)(dt * 1000));
        }
        Console.WriteLine("---- after " + n + " frames");
        foreach (var g in SceneManager.GetActiveScene().GetRootGameObjects()) Print(g.transform, "");
        return 0;
    }

    static void Print(Transform t, string indent)
    {
        if (!t.gameObject.activeSelf) return;
        Console.WriteLine(indent + t.name);
        foreach (Transform c in t) Print(c, indent + "  ");
    }
}

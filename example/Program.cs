using System;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part: loads the boot scene, runs frames through the engine stand-in and prints what it shows.
/// Arguments: [frames=300] [Assets folder=./Assets]. It stops after the frames or when the game quits.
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
        Console.WriteLine("---- on screen after " + n + " frames");
        foreach (var g in SceneManager.GetActiveScene().GetRootGameObjects()) Print(g.transform, g.name);
        return 0;
    }

    /// <summary>Prints each active object that shows something: its path, and its text if it has one.</summary>
    static void Print(Transform t, string path)
    {
        if (!t.gameObject.activeSelf) return;
        var text = t.GetComponent<Text>();
        if (text != null) Console.WriteLine(path + ": \"" + text.text + "\"");
        else if (t.GetComponent<Graphic>() != null) Console.WriteLine(path);
        foreach (Transform c in t) Print(c, path + "/" + c.name);
    }
}

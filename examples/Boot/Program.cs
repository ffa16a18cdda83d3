// The start: plays the host's part for MainGame on the engine stand-in. It makes a scene with a
// main camera and a GameObject carrying MainGame, takes the application paths from its arguments,
// runs the given number of frames at 30 per second, then quits.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length < 3)
        {
            Console.Error.WriteLine("usage: Boot <dataPath> <persistentDataPath> <frames>");
            return 2;
        }
        Application.dataPath = args[0];
        Application.persistentDataPath = args[1];
        int frames = int.Parse(args[2]);

        GameObject cameraObject = new GameObject("Main Camera");
        cameraObject.tag = "MainCamera";
        cameraObject.AddComponent<Camera>();
        new GameObject("MainGame").AddComponent<MainGame>();

        PlayerLoop.RunFrames(frames, 1f / 30f);
        PlayerLoop.Quit();
        Console.WriteLine("ran " + frames + " frames; bundles loaded: " + string.Join(", ", MainGame._assertBundles.Keys));
        if (MainGame._errorStr != string.Empty)
        {
            Console.WriteLine("error: " + MainGame._errorStr);
        }
        return 0;
    }
}

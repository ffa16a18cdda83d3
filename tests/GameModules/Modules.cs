// Test helper: the two modules MainGame loads from asset bundles, packed by the tests as
// GameUpdate.dll and WuXiaGame.dll. Each call is written to the console and recorded in a list
// kept in the AppDomain under "GameModules.Calls", since the assembly is loaded from bytes.
using System;
using System.Collections.Generic;

internal static class Calls
{
    public static void Record(string call)
    {
        List<string> calls = AppDomain.CurrentDomain.GetData("GameModules.Calls") as List<string>;
        if (calls == null)
        {
            calls = new List<string>();
            AppDomain.CurrentDomain.SetData("GameModules.Calls", calls);
        }
        calls.Add(call);
        Console.WriteLine("[module] " + call);
    }
}

public static class UpdateCheckModule
{
    private static int _updates;

    public static void Initial() { _updates = 0; Calls.Record("Initial"); }

    /// <summary>The third update finishes the check and hands over to the game.</summary>
    public static void Update()
    {
        Calls.Record("Update");
        if (++_updates == 3) MainGame.Instance.OnGameUpdateFinish();
    }

    public static void Release() { Calls.Record("Release"); }
}

public static class WuXiaGame
{
    public static void SetDistributor(string distributor) { Calls.Record("SetDistributor " + distributor); }
    public static void Start() { Calls.Record("Start"); }
    public static void Update() { Calls.Record("Game.Update"); }
    public static void OnGUI() { Calls.Record("OnGUI"); }
    public static void OnApplicationQuit() { Calls.Record("OnApplicationQuit"); }
    public static void OnBecameInvisible() { Calls.Record("OnBecameInvisible"); }
    public static void OnBecameVisible() { Calls.Record("OnBecameVisible"); }
    public static void OnApplicationPause(bool pause) { Calls.Record("OnApplicationPause " + pause); }
}

/*
 * Boots MainGame against bundles built on the fly. Each bundle is a zip that holds GameModules.dll
 * under the name MainGame looks for. The tests then check the call log that the loaded module
 * leaves in the AppDomain data slot "GameModules.Calls". The constructor clears that log and
 * points dataPath and persistentDataPath at a fresh temporary folder, whose StreamingAssets and
 * persist folders the tests fill; Dispose deletes the folder. Boot creates the main camera and the
 * MainGame object, then runs the given number of frames.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using UnityEngine;
using Xunit;

/// <summary>MainGame booting on bundles packed from tests/GameModules, and WxNetState it drives.</summary>
public class MainGameTests : EngineTest, IDisposable
{
    private readonly string _dir = Directory.CreateTempSubdirectory("boot").FullName;
    private readonly string _streaming, _persist;

    public MainGameTests()
    {
        // Clearing the slot keeps calls from an earlier test out of this test's expected sequence.
        AppDomain.CurrentDomain.SetData("GameModules.Calls", null);
        _streaming = Directory.CreateDirectory(Path.Combine(_dir, "data", "StreamingAssets")).FullName;
        _persist = Directory.CreateDirectory(Path.Combine(_dir, "persist")).FullName;
        Application.dataPath = Path.Combine(_dir, "data");
        Application.persistentDataPath = _persist;
    }

    public void Dispose() { Directory.Delete(_dir, true); }

    private static List<string> Calls
    {
        // When nothing has written the slot, an empty list is returned, so a boot that never loads
        // the module compares as no calls.
        get { return AppDomain.CurrentDomain.GetData("GameModules.Calls") as List<string> ?? new List<string>(); }
    }

    private static byte[] Zip(params (string name, byte[] data)[] entries)
    {
        MemoryStream ms = new MemoryStream();
        // leaveOpen keeps the MemoryStream usable after the archive is disposed; the archive
        // writes its central directory on disposal, which is why ToArray comes after the using
        // block.
        using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
        {
            foreach (var e in entries)
            {
                using (Stream s = zip.CreateEntry(e.name).Open()) s.Write(e.data);
            }
        }
        return ms.ToArray();
    }

    /// <summary>"GameUpdate" or "Dlls" packed as MainGame reads it.</summary>
    private static byte[] Bundle(string name)
    {
        byte[] dll = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "GameModules.dll"));
        // The "Dlls" bundle carries the assembly as WuXiaGame.dll, and any other bundle carries it
        // under its own name.
        return Zip(((name == "Dlls" ? "WuXiaGame" : name) + ".dll", dll));
    }

    private void Put(string dir, string name, byte[] data)
    {
        // Bundles are read as <name>.assetbundle from the folder given.
        File.WriteAllBytes(Path.Combine(dir, name + ".assetbundle"), data);
    }

    private static MainGame Boot(int frames)
    {
        NGUIHelperTests.MainCamera(Vector3.zero);
        MainGame game = new GameObject("MainGame").AddComponent<MainGame>();
        Frames(frames);
        return game;
    }

    [Fact]
    public void Boot_runs_the_update_module_then_starts_the_game_and_forwards_the_lifecycle()
    {
        Put(_streaming, "GameUpdate", Bundle("GameUpdate"));
        Put(_streaming, "Dlls", Bundle("Dlls"));

        // Within eight frames the update module runs Initial, three Updates and Release, and then
        // the game gets SetDistributor and Start. The pause, visibility and quit events that
        // follow are forwarded in the order they are sent.
        Boot(8);
        PlayerLoop.Pause(true);
        PlayerLoop.Pause(false);
        PlayerLoop.SetVisible(false);
        PlayerLoop.SetVisible(true);
        PlayerLoop.Quit();

        Assert.NotNull(GameObject.Find("UI Root"));
        Assert.Equal(new[] { "Initial", "Update", "Update", "Update", "Release", "SetDistributor XinLangWeiBo", "Start",
            "OnGUI", "Game.Update", "OnGUI", "OnApplicationPause True", "OnApplicationPause False",
            "OnBecameInvisible", "OnBecameVisible", "OnApplicationQuit" }, Calls);
    }

    [Theory]
    [InlineData("persistent", true)]
    [InlineData("package", true)]
    [InlineData("none", false)]
    public void Bundles_come_from_persistentDataPath_first_or_the_package_outside_the_editor_and_missing_ones_idle(string where, bool starts)
    {
        if (where == "persistent")
        {
            // The streaming copy of Dlls is three junk bytes and the good copy is in
            // persistentDataPath, so a game that starts shows that the persistent copy is read
            // first.
            Put(_streaming, "GameUpdate", Bundle("GameUpdate"));
            Put(_streaming, "Dlls", new byte[] { 1, 2, 3 });
            Put(_persist, "Dlls", Bundle("Dlls"));
        }
        else if (where == "package")
        {
            // Outside the editor, dataPath names a zip package, and the bundles are read from its
            // assets/ entries.
            Application.isEditor = false;
            Application.dataPath = Path.Combine(_dir, "game.apk");
            File.WriteAllBytes(Application.dataPath, Zip(("assets/GameUpdate.assetbundle", Bundle("GameUpdate")), ("assets/Dlls.assetbundle", Bundle("Dlls"))));
        }

        Boot(8);

        // With no bundles anywhere the game never starts, keeps no bundles and leaves a non-empty
        // error string.
        Assert.Equal(starts, Calls.Contains("Start"));
        Assert.Equal(starts ? 2 : 0, MainGame._assertBundles.Count);
        Assert.Equal(starts, MainGame._errorStr == string.Empty);
    }

    [Fact]
    public void UnLoadItem_unloads_and_forgets_a_bundle_LoadItem_loaded()
    {
        Put(_streaming, "Extra", Bundle("Dlls"));
        MainGame game = Boot(1);
        AssetBundle loaded = null;
        // The callback fires within the two frames run next, and the bundle is kept in
        // _assertBundles under the name it was asked for.
        game.LoadItem("Extra", (name, bundle) => loaded = bundle);
        Frames(2);
        Assert.Same(loaded, MainGame._assertBundles["Extra"]);
        Assert.True(loaded.isLoaded);

        // Unloading both releases the bundle and removes its key.
        game.UnLoadItem("Extra");

        Assert.False(loaded.isLoaded);
        Assert.False(MainGame._assertBundles.ContainsKey("Extra"));
    }

    [Fact]
    public void FindChild_finds_a_grandchild_or_returns_null()
    {
        GameObject root = new GameObject("root");
        GameObject grandchild = Child(Child(root, "child"), "grandchild");

        // The search goes below direct children, so the grandchild is found from the root.
        Assert.Same(grandchild, MainGame.FindChild(root.transform, "grandchild"));
        Assert.Null(MainGame.FindChild(root.transform, "missing"));
    }

    [Fact]
    public void WxNetState_reports_each_reachability_change_once_old_then_new()
    {
        List<string> changes = new List<string>();
        WxNetState.onNetStateChange = (before, now) => changes.Add(before + ">" + now);
        // Reachability starts as ReachableViaLocalAreaNetwork here. Although three frames pass
        // after the first change and one after the second, each change is reported once, as old
        // then new.
        Boot(2);
        Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
        Frames(3);
        Application.internetReachability = NetworkReachability.NotReachable;
        Frames(1);

        Assert.Equal(new[] { "ReachableViaLocalAreaNetwork>ReachableViaCarrierDataNetwork", "ReachableViaCarrierDataNetwork>NotReachable" }, changes);
    }
}

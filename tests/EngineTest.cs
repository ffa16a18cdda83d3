using System.Collections.Generic;
using UIExt;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test starts from an empty scene on a 1080×1920 screen, with the static state of the
/// project and of the NGUI stand-in put back.
/// </summary>
public abstract class EngineTest
{
    protected EngineTest()
    {
        PlayerLoop.Reset();
        UICamera.hoveredObject = null;
        UICamera.currentTouch = new UICamera.MouseOrTouch();
        UITweenBase._pause = false;
        MainGame.Instance = null;
        MainGame._errorStr = string.Empty;
        MainGame._assertBundles = new Dictionary<string, AssetBundle>();
        WxNetState.onNetStateChange = null;
    }

    /// <summary>The UI root as the game makes it; returns "UI Parent".</summary>
    protected static GameObject InitUI()
    {
        NGUIHelper.InitNGUI();
        return NGUIHelper.UIParent;
    }

    protected static void Frames(int count, float deltaTime = 1f / 30f)
    {
        PlayerLoop.RunFrames(count, deltaTime);
    }

    protected static GameObject Child(GameObject parent, string name = "GameObject")
    {
        GameObject go = NGUITools.AddChild(parent);
        go.name = name;
        return go;
    }

    protected static void Near(float expected, float actual, float tolerance = 0.001f)
    {
        Assert.InRange(actual, expected - tolerance, expected + tolerance);
    }

    protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.001f)
    {
        Assert.True((expected - actual).magnitude <= tolerance, "expected " + expected + " but was " + actual);
    }
}

/*
 * Covers NGUIHelper: the UI root that InitNGUI builds for a 720 by 1280 design, the AdapterInfo
 * values it fills, the mapping of widget and world positions into UI space, and how the touch
 * position is read. MainCamera is shared with MainGameTests, which calls it before booting.
 */
using UnityEngine;
using Xunit;

public class NGUIHelperTests : EngineTest
{
    [Fact]
    public void InitNGUI_makes_the_root_for_the_design_size_and_fills_AdapterInfo()
    {
        InitUI();

        GameObject root = GameObject.Find("UI Root");
        UIRoot uiRoot = root.GetComponent<UIRoot>();
        Assert.Equal(UIRoot.Scaling.ConstrainedOnMobiles, uiRoot.scalingStyle);
        Assert.Equal(720, uiRoot.manualWidth);
        Assert.Equal(1280, uiRoot.manualHeight);
        Assert.Same(root.transform, NGUIHelper.UIParent.transform.parent);
        Assert.Equal("UI Parent", NGUIHelper.UIParent.name);
        Assert.Equal("Other Parent", NGUIHelper.OtherParent.name);
        Assert.Same(root.GetComponentInChildren<UICamera>(), NGUIHelper.uiCamera);

        // 0.5625 is 720 / 1280. The UI spans two world units in height, so the corners sit at ±1
        // in y and ±0.5625 in x.
        Near(new Vector3(-0.5625f, -1f, 0f), AdapterInfo._bottomLeft);
        Near(new Vector3(0.5625f, 1f, 0f), AdapterInfo._topRight);
        Near(0.6667f, AdapterInfo._activeScale, 0.0001f);
        Assert.Equal(720, AdapterInfo._realScreenWidth);
        Assert.Equal(1280, AdapterInfo._realScreenHeight);
        Near(1f, AdapterInfo._scaleWidth);
        Near(1f, AdapterInfo._scaleHeight);
        Assert.Equal(720, AdapterInfo._manualWidth);
        Assert.Equal(1280, AdapterInfo._manualHeight);
    }

    /// <summary>
    /// The MainCamera tag is what Camera.main looks for.
    /// </summary>
    internal static Camera MainCamera(Vector3 position)
    {
        GameObject go = new GameObject("Main Camera");
        go.tag = "MainCamera";
        go.transform.position = position;
        return go.AddComponent<Camera>();
    }

    [Fact]
    public void GetCenter_of_a_widget_is_its_world_centre_and_leaves_it_in_place()
    {
        GameObject go = Child(InitUI());
        UIWidget w = go.AddComponent<UIWidget>();
        w.pivot = UIWidget.Pivot.BottomLeft;
        w.width = 100;
        w.height = 50;
        go.transform.localPosition = new Vector3(10, 20, 0);
        Frames(1);

        // With a bottom-left pivot the widget's centre is its position plus half its size, (10 +
        // 50, 20 + 25). Adding the (10, 5) offset gives (70, 50) UI units, which are scaled by 2 /
        // 1280 into world units.
        Near(new Vector3(70, 50, 0) * (2f / 1280), NGUIHelper.GetCenter(go.transform, new Vector3(10, 5, 0)), 0.0001f);
        Near(new Vector3(10, 20, 0), go.transform.localPosition);
    }

    [Fact]
    public void World_points_map_to_the_UI_through_the_main_and_UI_cameras()
    {
        InitUI();
        MainCamera(new Vector3(1, 0, -10));
        Camera other = new GameObject("Other").AddComponent<Camera>();
        other.orthographicSize = 10;
        Transform thing = new GameObject("thing").transform;
        thing.position = new Vector3(2, 2.5f, 0);

        // The Transform, world-point and GetCenter forms agree when mapping through the main
        // camera. The last form maps through the cameras it is given, and the other camera, of
        // orthographic size 10, halves the y result.
        Near(new Vector3(0.2f, 0.5f, 0), NGUIHelper.GetPositionUnityToNGUI(thing));
        Near(new Vector3(0.2f, 0.5f, 0), NGUIHelper.GetPositionUnityToNGUI(thing.position));
        Near(new Vector3(0.2f, 0.5f, 0), NGUIHelper.GetCenter(thing, Vector3.zero));
        Near(new Vector3(0.2f, 0.25f, 0), NGUIHelper.GetPositionUnityToNGUI(thing.position, other, NGUIHelper.uiCamera));
    }

    [Fact]
    public void Touch_position_prefers_the_first_touch()
    {
        Input.mousePosition = new Vector3(5, 6, 0);
        // With no touches the mouse position is returned; once touches exist, the first touch wins
        // over both the mouse and later touches.
        Assert.Equal(new Vector2(5, 6), NGUIHelper.GetTouchPosition());
        Input.AddTouch(new Vector2(7, 8), TouchPhase.Began);
        Input.AddTouch(new Vector2(9, 9), TouchPhase.Began);
        Assert.Equal(new Vector2(7, 8), NGUIHelper.GetTouchPosition());
    }
}

/*
 * Checks the UIExt layout components against exact positions and sizes on a UI built by InitUI.
 * Kids makes children parked at (999, 999), so a child that a layout skips keeps that mark and
 * shows up in the expected strings that Positions parses. ScreenRect reads a widget's pixel
 * rectangle through the UI camera. Most tests set fields and then call Frames(1), which lets Start
 * run, and some compare what a call does before and after that frame.
 */
using System.Linq;
using UIExt;
using UnityEngine;
using Xunit;

public class LayoutTests : EngineTest
{
    /// <summary>Children of parent, each starting at (999, 999).</summary>
    private static Transform[] Kids(GameObject parent, int count)
    {
        Transform[] kids = new Transform[count];
        for (int i = 0; i < count; i++)
        {
            kids[i] = Child(parent).transform;
            // The far-off mark is what the expected strings use for a child that must not move,
            // such as the inactive second child in the UILayoutChildren cases.
            kids[i].localPosition = new Vector3(999f, 999f, 0f);
        }
        return kids;
    }

    /// <summary>expected: "x,y x,y ..." local positions in child order.</summary>
    private static void Positions(string expected, Transform[] kids)
    {
        string[] points = expected.Split(' ');
        // The counts must match, so an expected string with too few or too many points fails here
        // instead of being compared against the wrong child.
        Assert.Equal(points.Length, kids.Length);
        for (int i = 0; i < kids.Length; i++)
        {
            // Each point is split at the comma into x and y, and z is always compared as 0.
            float[] p = points[i].Split(',').Select(float.Parse).ToArray();
            Near(new Vector3(p[0], p[1], 0f), kids[i].localPosition);
        }
    }

    /// <summary>The widget's rectangle on screen in pixels: left, bottom, right, top.</summary>
    private static void ScreenRect(UIWidget w, float left, float bottom, float right, float top)
    {
        Camera cam = NGUIHelper.uiCamera.camera;
        // NGUI lists worldCorners clockwise from bottom-left, so index 0 is bottom-left and index
        // 2 is top-right; both go through WorldToScreenPoint and are checked to within 0.01 pixel.
        Vector3 bl = cam.WorldToScreenPoint(w.worldCorners[0]);
        Vector3 tr = cam.WorldToScreenPoint(w.worldCorners[2]);
        Near(new Vector3(left, bottom, 0f), new Vector3(bl.x, bl.y, 0f), 0.01f);
        Near(new Vector3(right, top, 0f), new Vector3(tr.x, tr.y, 0f), 0.01f);
    }

    private static UIAdjustPosition Tip(out UIWidget w)
    {
        // A widget of 600 by 1000 units is 900 by 1500 pixels on this screen, so one unit is 1.5
        // pixels; Frames(1) lets Start run before the caller moves the widget.
        w = Child(InitUI()).AddComponent<UIWidget>();
        w.width = 600;
        w.height = 1000;
        UIAdjustPosition adjust = w.gameObject.AddComponent<UIAdjustPosition>();
        Frames(1);
        return adjust;
    }

    // The widget is 900x1500 pixels on the 1080x1920 screen.
    [Theory]
    [InlineData(100f, 300f, 100f, 300f, 1000f, 1800f)]
    [InlineData(300f, 600f, 180f, 420f, 1080f, 1920f)]
    [InlineData(300f, 1300f, 180f, 0f, 1080f, 1500f)]
    [InlineData(800f, 600f, 0f, 420f, 900f, 1920f)]
    [InlineData(800f, 1300f, 0f, 0f, 900f, 1500f)]
    [InlineData(540f, 960f, 90f, 210f, 990f, 1710f)]
    public void UIAdjustPosition_grows_away_from_the_point_and_stays_on_screen(float x, float y, float left, float bottom, float right, float top)
    {
        UIWidget w;
        UIAdjustPosition adjust = Tip(out w);

        // At (100, 300) the rectangle starts at the point and grows right and up to 1000, 1800. At
        // (300, 1300) it grows right and down, but 300 + 900 = 1200 passes 1080 and 1300 − 1500 =
        // −200 passes 0, so it is pushed back to 180..1080 and 0..1500. At the centre (540, 960)
        // it is centred: 540 ± 450 and 960 ± 750.
        adjust.AdjustScreenPosition(new Vector3(x, y, 0f));

        ScreenRect(w, left, bottom, right, top);
    }

    [Theory]
    [InlineData(UIWidget.Pivot.Bottom)]
    [InlineData(UIWidget.Pivot.BottomRight)]
    [InlineData(UIWidget.Pivot.Top)]
    [InlineData(UIWidget.Pivot.TopRight)]
    public void UIAdjustPosition_centres_the_widget_from_any_pivot(UIWidget.Pivot pivot)
    {
        UIWidget w;
        UIAdjustPosition adjust = Tip(out w);
        // The pivot changes after Start, and the expected rectangle is the centred row of the
        // theory above, so the result must not depend on where the pivot sits.
        w.pivot = pivot;

        adjust.AdjustScreenPosition(new Vector3(540f, 960f, 0f));

        ScreenRect(w, 90f, 210f, 990f, 1710f);
    }

    [Fact]
    public void UIAdjustPosition_world_and_touch_forms_take_the_same_way()
    {
        UIWidget w;
        UIAdjustPosition adjust = Tip(out w);

        // Screen point (800, 600) is turned into a world point first, so the expected rectangle is
        // the one the screen-point theory gives for (800, 600).
        adjust.AdjustWorldPosition(NGUIHelper.uiCamera.camera.ScreenToWorldPoint(new Vector3(800f, 600f, 0f)));
        ScreenRect(w, 0f, 420f, 900f, 1920f);

        Input.AddTouch(new Vector2(100f, 300f), TouchPhase.Began);
        // With no argument the point comes from the touch just added, which gives the rectangle of
        // the (100, 300) row.
        adjust.AdjustScreenPosition();
        ScreenRect(w, 100f, 300f, 1000f, 1800f);
    }

    [Fact]
    public void ClampLabelWidth_wraps_a_long_label_at_clampWidth_and_frees_a_short_one()
    {
        UILabel label = Child(InitUI()).AddComponent<UILabel>();
        // At size 20 "abc" measures 30, under the clamp of 100, so the label sizes freely.
        label.fontSize = 20;
        label.text = "abc";
        label.transform.localPosition = new Vector3(50f, 7f, 0f);
        label.gameObject.AddComponent<ClampLabelWidth>().clampWidth = 100;

        Frames(1);
        Assert.Equal(UILabel.Overflow.ResizeFreely, label.overflowMethod);
        Assert.Equal(30, label.width);

        label.text = "abcdefghijklmno";
        Frames(1);
        Assert.Equal(UILabel.Overflow.ResizeHeight, label.overflowMethod);
        Assert.Equal(100, label.width);
        Assert.Equal(40, label.height);
        // The fifteen letters do not fit in 100, so the width stays 100 and the label grows to two
        // lines of 20, a height of 40; the switch to wrapping leaves the label where it was
        // placed.
        Near(new Vector3(50f, 7f, 0f), label.transform.localPosition);

        // Going back to short text returns the label to free sizing, so the clamp works in both
        // directions.
        label.text = "abc";
        Frames(1);
        Assert.Equal(UILabel.Overflow.ResizeFreely, label.overflowMethod);
        Assert.Equal(30, label.width);
    }

    [Theory]
    [InlineData(LayoutOption.TopDown, "0,0 999,999 0,-60 0,-120")]
    [InlineData(LayoutOption.DownTop, "0,0 999,999 0,60 0,120")]
    [InlineData(LayoutOption.LeftRight, "0,0 999,999 100,0 200,0")]
    [InlineData(LayoutOption.RightLeft, "0,0 999,999 -100,0 -200,0")]
    [InlineData(LayoutOption.HorizontalCenter, "-100,0 999,999 0,0 100,0")]
    [InlineData(LayoutOption.VerticalCenter, "0,60 999,999 0,0 0,-60")]
    public void UILayoutChildren_places_the_active_children_at_Start(LayoutOption option, string expected)
    {
        // Only verticalSpace is set, yet rows step by 100. The inactive second child keeps (999,
        // 999) and is not counted, so the three active children take steps 0, 1 and 2. The centred
        // options put the middle child at 0, which gives −100/0/100 or 60/0/−60.
        GameObject row = Child(InitUI());
        Transform[] kids = Kids(row, 4);
        kids[1].gameObject.SetActive(false);
        UILayoutChildren layout = row.AddComponent<UILayoutChildren>();
        layout.layoutOption = option;
        layout.verticalSpace = 60f;

        Frames(1);

        Positions(expected, kids);
        Assert.Equal(3, layout.activeCount);
    }

    [Fact]
    public void UILayoutChildren_SetLayoutOption_waits_for_Start_then_lays_out_at_once()
    {
        GameObject row = Child(InitUI());
        Transform[] kids = Kids(row, 2);
        UILayoutChildren layout = row.AddComponent<UILayoutChildren>();
        layout.verticalSpace = 60f;

        // Before Start the call only records the option: nothing moves until the frame, when the
        // two children centre at ±30 on a step of 60.
        layout.SetLayoutOption(LayoutOption.VerticalCenter);
        Positions("999,999 999,999", kids);
        Frames(1);
        Positions("0,30 0,-30", kids);

        // After Start the same call lays out at once, with no frame: ±50 on the horizontal step of
        // 100.
        layout.SetLayoutOption(LayoutOption.HorizontalCenter);
        Positions("-50,0 50,0", kids);

        GameObject column = Child(InitUI());
        Transform[] items = Kids(column, 2);
        UILayoutChildren topDown = column.AddComponent<UILayoutChildren>();
        topDown.verticalSpace = 60f;
        // This second layout also gets its option before Start and keeps it through Start, so
        // Start applies TopDown.
        topDown.SetLayoutOption(LayoutOption.TopDown);
        Frames(1);
        Positions("0,0 0,-60", items);
    }

    [Theory]
    [InlineData(LayoutOption.TopDown, 1, "0,0 100,0 200,0 300,0 400,0 500,0 600,0")]
    [InlineData(LayoutOption.DownTop, 3, "0,0 0,60 0,120 100,0 100,60 100,120 200,0")]
    [InlineData(LayoutOption.LeftRight, 1, "0,0 0,60 0,120 0,180 0,240 0,300 0,360")]
    [InlineData(LayoutOption.RightLeft, 3, "0,0 -100,0 -200,0 0,60 -100,60 -200,60 0,120")]
    [InlineData(LayoutOption.HorizontalCenter, 3, "-100,60 0,60 100,60 -100,0 0,0 100,0 0,-60")]
    [InlineData(LayoutOption.VerticalCenter, 3, "-100,60 -100,0 -100,-60 0,60 0,0 0,-60 100,0")]
    public void UILayoutByRowColLimit_splits_the_children_into_groups_of_the_limit(LayoutOption option, int limit, string expected)
    {
        // The seven children are cut into groups of rowOrColLimitNum; inside a group they step one
        // way and the groups step the other way. For DownTop with 3, children 0..2 go up by 60 at
        // x 0, children 3..5 repeat at x 100, and child 6 starts a third group at x 200. The
        // centred options centre both the groups and the children inside them: for
        // HorizontalCenter with 3 there are rows −100/0/100 at y 60 and y 0, and the lone seventh
        // child sits at (0, −60).
        GameObject grid = Child(InitUI());
        Transform[] kids = Kids(grid, 7);
        UILayoutByRowColLimit layout = grid.AddComponent<UILayoutByRowColLimit>();
        layout.layoutOption = option;
        layout.rowOrColLimitNum = limit;
        layout.verticalSpace = 60f;

        Frames(1);

        Positions(expected, kids);
    }

    [Fact]
    public void UITextImage_draws_one_sprite_per_character_and_reuses_them()
    {
        GameObject go = Child(InitUI());
        go.AddComponent<UIWidget>();
        UITextImage text = go.AddComponent<UITextImage>();
        text._prefix = "num_";
        // The atlas holds sprites num_1 to num_5, each 20 by 30, and the prefix is put in front of
        // each character to name its sprite.
        text._atlas = AdapterTests.Atlas("12345".Select(c => new UISpriteData { name = "num_" + c, width = 20, height = 30 }).ToArray());

        // SetText before Start builds no sprites; they appear only after the frame.
        text.SetText("123");
        Assert.Equal(0, go.transform.childCount);
        Frames(1);
        UISprite[] sprites = go.GetComponentsInChildren<UISprite>();
        Assert.Equal(new[] { "num_1", "num_2", "num_3" }, sprites.Select(s => s.spriteName));
        Assert.All(sprites, s => Assert.Same(text._atlas, s.atlas));
        Assert.Equal(20, sprites[0].width);
        // The three 20-wide sprites are centred on the widget: −20, 0, 20.
        Positions("-20,0 0,0 20,0", sprites.Select(s => s.transform).ToArray());

        // After Start, SetNum applies at once. The first two sprites are reused for "45" and
        // centred at ±10. The third is deactivated, which keeps it out of GetComponentsInChildren,
        // since that call returns only active objects by default.
        text.SetNum(45);
        Assert.Equal(new[] { "num_4", "num_5" }, go.GetComponentsInChildren<UISprite>().Select(s => s.spriteName));
        Assert.False(sprites[2].gameObject.activeSelf);
        Positions("-10,0 10,0", sprites.Take(2).Select(s => s.transform).ToArray());

        // The longer text reuses the three existing sprites in order and adds only a fourth, then
        // centres all four at ±10 and ±30.
        text.SetText("1234");
        UISprite[] now = go.GetComponentsInChildren<UISprite>();
        Assert.Equal(sprites, now.Take(3));
        Assert.Equal(4, go.transform.childCount);
        Positions("-30,0 -10,0 10,0 30,0", now.Select(s => s.transform).ToArray());
    }

    [Fact]
    public void UITextImage_keeps_the_option_and_the_limit_given_before_Start()
    {
        GameObject root = InitUI();
        // Each of the three components gets its setting before Start: a row limit of 3, a vertical
        // option, or a prefix together with a limit. A UIWidget is added to each, and for two of
        // them it is assigned to _widget.
        UITextImage limited = Child(root).AddComponent<UITextImage>(), vertical = Child(root).AddComponent<UITextImage>(), prefixed = Child(root).AddComponent<UITextImage>();
        limited.rowOrColLimitNum = prefixed.rowOrColLimitNum = 3;
        prefixed._widget = prefixed.gameObject.AddComponent<UIWidget>();
        prefixed.SetPrefix("num_");
        prefixed.SetText("123456");
        limited.gameObject.AddComponent<UIWidget>();
        vertical._widget = vertical.gameObject.AddComponent<UIWidget>();
        vertical.SetLayoutOption(LayoutOption.VerticalCenter);
        limited.SetText("12345");
        vertical.SetText("123");
        Frames(1);

        // A limit of 3 splits five characters into rows of 3 and 2, and six characters into two
        // rows of 3, so each has two distinct y values; the vertical option puts all three
        // characters on one x.
        Assert.Equal(2, limited.GetComponentsInChildren<UISprite>().Select(s => s.transform.localPosition.y).Distinct().Count());
        Assert.Equal(2, prefixed.GetComponentsInChildren<UISprite>().Select(s => s.transform.localPosition.y).Distinct().Count());
        Assert.Single(vertical.GetComponentsInChildren<UISprite>().Select(s => s.transform.localPosition.x).Distinct());
    }
}

using UIExt;
using UnityEngine;
using Xunit;

public class AdapterTests : EngineTest
{
    /// <summary>An atlas holding the given sprites.</summary>
    internal static UIAtlas Atlas(params UISpriteData[] sprites)
    {
        UIAtlas atlas = new GameObject("Atlas").AddComponent<UIAtlas>();
        atlas.spriteList.AddRange(sprites);
        return atlas;
    }

    /// <summary>A 1620x1920 screen: 1080x1280 UI units, width scale 1.5.</summary>
    private static GameObject WideUI()
    {
        Screen.width = 1620;
        return InitUI();
    }

    private static UIWidget Widget(GameObject parent, int width, int height = 100)
    {
        UIWidget w = Child(parent).AddComponent<UIWidget>();
        w.width = width;
        w.height = height;
        return w;
    }

    /// <summary>
    /// Each row gives the world position expected after one frame and the local position expected
    /// after DoAdapter(false). World x of ±0.5625 is half-width 360 over half-height 640, and y is
    /// ±1. A mode that pins one axis keeps the other at its starting local 64 or 128, which shows
    /// in world as 0.1 or 0.2. None keeps both axes.
    /// </summary>
    [Theory]
    [InlineData(AdapterMode.None, 0.1f, 0.2f, 64f, 128f)]
    [InlineData(AdapterMode.LeftTop, -0.5625f, 1f, -360f, 640f)]
    [InlineData(AdapterMode.RightTop, 0.5625f, 1f, 360f, 640f)]
    [InlineData(AdapterMode.LeftBottom, -0.5625f, -1f, -360f, -640f)]
    [InlineData(AdapterMode.RightBottom, 0.5625f, -1f, 360f, -640f)]
    [InlineData(AdapterMode.Center, 0f, 0f, 0f, 0f)]
    [InlineData(AdapterMode.CenterLeft, -0.5625f, 0f, -360f, 0f)]
    [InlineData(AdapterMode.CenterRight, 0.5625f, 0f, 360f, 0f)]
    [InlineData(AdapterMode.CenterTop, 0f, 1f, 0f, 640f)]
    [InlineData(AdapterMode.CenterBottom, 0f, -1f, 0f, -640f)]
    [InlineData(AdapterMode.Left, -0.5625f, 0.2f, -360f, 128f)]
    [InlineData(AdapterMode.Right, 0.5625f, 0.2f, 360f, 128f)]
    public void Adapter_pins_to_the_screen_when_enabled_and_to_the_design_size_when_not(AdapterMode mode, float x, float y, float localX, float localY)
    {
        GameObject ui = InitUI();
        GameObject go = Child(ui);
        go.transform.localPosition = new Vector3(64f, 128f, 64f);
        Adapter adapter = go.AddComponent<Adapter>();
        adapter.mode = mode;

        Frames(1);
        Near(new Vector3(x, y, 0.1f), go.transform.position);
        Assert.True(adapter.enabled);

        // DoAdapter(false) places by the 720x1280 design size instead and keeps local z at 64; the
        // test expects the adapter to be disabled afterwards.
        adapter.DoAdapter(false);
        Near(new Vector3(localX, localY, 64f), go.transform.localPosition);
        Assert.False(adapter.enabled);
    }

    [Fact]
    public void AdapterFullScreen_and_AdapterWidth_size_the_widget_to_the_real_screen()
    {
        GameObject ui = WideUI();
        UIWidget full = Widget(ui, 10);
        full.gameObject.AddComponent<AdapterFullScreen>();
        UIWidget wide = Widget(ui, 10);
        wide.gameObject.AddComponent<AdapterWidth>().addition = 100;

        Frames(1);

        // 1080x1280 is the whole wider screen in UI units, not the 720-unit design width. The 1230
        // expected for AdapterWidth is that 1080 plus the addition of 100 times the width scale
        // 1.5.
        Assert.Equal(1080, full.width);
        Assert.Equal(1280, full.height);
        Assert.Equal(1080 + 150, wide.width);
    }

    [Fact]
    public void AdapterWidthDelta_widens_by_the_extra_screen_width_after_each_outside_change()
    {
        UIWidget w = Widget(WideUI(), 200);
        AdapterWidthDelta delta = w.gameObject.AddComponent<AdapterWidthDelta>();

        // 560 is 200 plus 360, the 1080 − 720 extra UI width. After the width is set to 300 from
        // outside, the 360 is added to 300, not to 560.
        Frames(2);
        Assert.Equal(560, w.width);

        w.width = 300;
        Frames(2);
        Assert.Equal(660, w.width);

        // With manualAdapter set, frames leave the width as it is, and only Adapter() adds the
        // 360: 100 becomes 460.
        delta.manualAdapter = true;
        w.width = 100;
        Frames(1);
        Assert.Equal(100, w.width);
        delta.Adapter();
        Assert.Equal(460, w.width);
    }

    [Fact]
    public void AdapterWidthScale_scales_once_on_enable_and_again_after_an_outside_change()
    {
        UIWidget w = Widget(WideUI(), 200);
        w.gameObject.AddComponent<AdapterWidthScale>();
        // The 1.5 scale is applied inside AddComponent, before any frame runs: 200 becomes 300.
        Assert.Equal(300, w.width);

        Frames(2);
        // Disabling and re-enabling must not scale a second time; only a width set from outside is
        // scaled again, so 100 becomes 150.
        w.gameObject.SetActive(false);
        w.gameObject.SetActive(true);
        Assert.Equal(300, w.width);

        w.width = 100;
        Frames(2);
        Assert.Equal(150, w.width);
    }

    [Fact]
    public void AdapterWithChildWidth_follows_a_child_widget_with_the_sprite_border_as_margin()
    {
        GameObject frame = Child(InitUI());
        UISprite sprite = frame.AddComponent<UISprite>();
        sprite.atlas = Atlas(new UISpriteData { name = "frame", borderLeft = 10, borderRight = 12 });
        sprite.spriteName = "frame";
        UIWidget content = Widget(frame, 50);
        Transform icon = Child(frame).transform;
        icon.localPosition = new Vector3(30f, 5f, 0f);
        AdapterWithChildWidth adapter = frame.AddComponent<AdapterWithChildWidth>();
        adapter.child = content;
        adapter.effectFactor = 0.5f;
        adapter.effectObject.Add(icon);

        // A child no wider than the frame leaves it at its starting 100; a wider child gives child
        // plus 44, twice the 10 + 12 border. The icon x moves by effectFactor 0.5 times the
        // child's growth over its starting 50, e.g. 30 + (160 − 50) × 0.5 = 85. It is back at 30
        // once the frame returns to 100.
        int[] widths = { 50, 160, 200, 60 };
        int[] frames = { 100, 160 + 44, 200 + 44, 100 };
        float[] iconX = { 30f, 85f, 105f, 30f };
        for (int i = 0; i < widths.Length; i++)
        {
            content.width = widths[i];
            Frames(1);
            Assert.Equal(frames[i], sprite.width);
            Near(new Vector3(iconX[i], 5f, 0f), icon.localPosition);
        }

        // A child already wider at the first adaptation shifts by its excess over the frame.
        UIWidget wide = Widget(InitUI(), 100);
        Transform mark = Child(wide.gameObject).transform;
        AdapterWithChildWidth first = wide.gameObject.AddComponent<AdapterWithChildWidth>();
        first.child = Widget(wide.gameObject, 160);
        first.effectObject.Add(mark);
        Frames(1);
        Near(60f, mark.localPosition.x);
    }

    [Fact]
    public void AdapterWithChildWidth_past_specifyWidth_widens_by_the_label_overflow()
    {
        GameObject ui = InitUI();
        UIWidget frame = Widget(ui, 100);
        UILabel label = Child(frame.gameObject).AddComponent<UILabel>();
        label.fontSize = 20;
        label.width = 300;
        label.text = "abcdefghijkl";
        Transform icon = Child(frame.gameObject).transform;
        icon.localPosition = new Vector3(30f, 0f, 0f);
        AdapterWithChildWidth adapter = frame.gameObject.AddComponent<AdapterWithChildWidth>();
        adapter.child = label;
        adapter.specifyWidth = 100;
        adapter.widthFactor = 2f;
        adapter.manualAdapter = true;
        adapter.effectObject.Add(icon);
        // This adapter has no child; the test expects it to disable itself after a frame.
        AdapterWithChildWidth idle = Child(ui).AddComponent<AdapterWithChildWidth>();

        // With manualAdapter set, only this call measures the label. Its 12-character text is past
        // specifyWidth 100, and the test expects the frame to go from 100 to 140 and the icon from
        // 30 to 50.
        adapter.Adapter();
        Frames(1);
        Assert.Equal(140, frame.width);
        Near(50f, icon.localPosition.x);
        Assert.False(idle.enabled);

        // A shorter text changes nothing over a frame; only the next Adapter() puts the frame and
        // icon back at 100 and 30.
        label.text = "abc";
        Frames(1);
        Assert.Equal(140, frame.width);
        adapter.Adapter();
        Assert.Equal(100, frame.width);
        Near(30f, icon.localPosition.x);
    }

    [Fact]
    public void AdapterWithChildHeight_follows_a_child_widget_with_the_sprite_border_as_margin()
    {
        GameObject frame = Child(InitUI());
        UISprite sprite = frame.AddComponent<UISprite>();
        sprite.atlas = Atlas(new UISpriteData { name = "frame", borderBottom = 4, borderTop = 6 });
        sprite.spriteName = "frame";
        UIWidget content = Widget(frame, 10, 50);
        Transform icon = Child(frame).transform;
        icon.localPosition = new Vector3(5f, 30f, 0f);
        AdapterWithChildHeight adapter = frame.AddComponent<AdapterWithChildHeight>();
        adapter.child = content;
        adapter.effectFactor = 0.5f;
        adapter.effectObject.Add(icon);

        // Borders 4 + 6 give a 20-unit margin. A child taller than the 100-unit frame sets the
        // frame to child plus 20, and the icon y moves by 0.5 times the growth over the starting
        // 50, e.g. 30 + (200 − 50) × 0.5 = 105.
        int[] heights = { 50, 160, 200, 60 };
        int[] frames = { 100, 160 + 20, 200 + 20, 100 };
        float[] iconY = { 30f, 85f, 105f, 30f };
        for (int i = 0; i < heights.Length; i++)
        {
            content.height = heights[i];
            Frames(1);
            Assert.Equal(frames[i], sprite.height);
            Near(new Vector3(5f, iconY[i], 0f), icon.localPosition);
        }

        UIWidget tall = Widget(InitUI(), 10, 100);
        Transform mark = Child(tall.gameObject).transform;
        AdapterWithChildHeight first = tall.gameObject.AddComponent<AdapterWithChildHeight>();
        first.child = Widget(tall.gameObject, 10, 160);
        first.effectObject.Add(mark);
        // As in the width test, the mark moves by the child's 60-unit excess over the 100-unit
        // frame.
        Frames(1);
        Near(60f, mark.localPosition.y);
    }

    [Fact]
    public void AdapterWithChildHeight_past_specifyHeight_grows_by_the_label_overflow()
    {
        GameObject ui = InitUI();
        UIWidget frame = Widget(ui, 10, 100);
        UILabel label = Child(frame.gameObject).AddComponent<UILabel>();
        label.fontSize = 20;
        label.height = 300;
        label.text = new string('a', 25);
        Transform icon = Child(frame.gameObject).transform;
        icon.localPosition = new Vector3(0f, 30f, 0f);
        AdapterWithChildHeight adapter = frame.gameObject.AddComponent<AdapterWithChildHeight>();
        adapter.child = label;
        adapter.specifyHeight = 40;
        adapter.manualAdapter = true;
        adapter.effectObject.Add(icon);
        AdapterWithChildHeight idle = Child(ui).AddComponent<AdapterWithChildHeight>();

        // Here no widthFactor-like setting is given: the 25-character label past specifyHeight 40
        // takes the frame from 100 to 120 and the icon from 30 to 50.
        adapter.Adapter();
        Frames(1);
        Assert.Equal(120, frame.height);
        Near(50f, icon.localPosition.y);
        Assert.False(idle.enabled);

        // As with width, the shorter text is ignored until Adapter() runs again.
        label.text = "abc";
        Frames(1);
        Assert.Equal(120, frame.height);
        adapter.Adapter();
        Assert.Equal(100, frame.height);
        Near(30f, icon.localPosition.y);
    }

    [Fact]
    public void ResizeWithChildren_covers_the_enabled_child_widgets_in_screen_pixels()
    {
        UIWidget box = Widget(InitUI(), 2000, 2000);
        box.gameObject.AddComponent<ResizeWithChildren>();
        // The left child spans x −150..−50 and y −25..25, and the right one spans x 69.5..130.5
        // and y 30..70. Their union is 280.5 x 95; the disabled child at 900, 900 would stretch it
        // if it were counted.
        Widget(box.gameObject, 100, 50).transform.localPosition = new Vector3(-100f, 0f, 0f);
        Widget(box.gameObject, 61, 40).transform.localPosition = new Vector3(100f, 50f, 0f);
        UIWidget off = Widget(box.gameObject, 10, 10);
        off.transform.localPosition = new Vector3(900f, 900f, 0f);
        off.enabled = false;

        Frames(1);

        // 280.5 x 95 UI units at 1.5 pixels each.
        Assert.Equal(420, box.width);
        // 280.5 × 1.5 = 420.75 is expected as 420, so pixel sizes are cut down rather than
        // rounded. Starting at 2000 shows the box shrinks as well as grows.
        Assert.Equal(142, box.height);
    }
}

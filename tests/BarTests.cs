/*
 * Tests the health bars by building the bar sprites and progress bars in code, setting values and
 * counting frames until the fills and alphas settle. MotionBar drives a red fill plus white and
 * green trail fills. BloodBar adds a fade-in and a casting slider. BloodBar3D drives hp, trailing
 * hp and sp bars and hides itself when idle.
 */
using UIExt;
using UnityEngine;
using Xunit;

/// <summary>MotionBar, BloodBar and BloodBar3D.</summary>
public class BarTests : EngineTest
{
    static UISprite Part(GameObject parent)
    {
        GameObject go = Child(parent);
        go.AddComponent<UIProgressBar>();
        return go.AddComponent<UISprite>();
    }

    static float Fill(UISprite part)
    {
        return part.GetComponent<UIProgressBar>().value;
    }

    /// <summary>
    /// Every bar starts with Max 100 and Value 80, so the fills begin at 0.8.
    /// </summary>
    static T Bar<T>() where T : MotionBar
    {
        GameObject go = new GameObject();
        go.AddComponent<UIWidget>();
        T bar = go.AddComponent<T>();
        bar.White = Part(go);
        bar.Red = Part(go);
        bar.Green = Part(go);
        bar.Max = 100f;
        bar.Value = 80f;
        return bar;
    }

    [Fact]
    public void MotionBar_shrinks_behind_a_white_trail_and_grows_under_a_green_one()
    {
        MotionBar bar = Bar<MotionBar>();
        Frames(1);

        // Dropping from 80 to 50 moves red at once and shows the white trail, which then shrinks
        // by 2 per frame, a fiftieth of Max 100. After one frame it reads 0.78.
        bar.SetMotionValue(50f);
        Assert.Equal(1f, bar.White.alpha);
        Assert.Equal(0f, bar.Green.alpha);
        Frames(1);
        Near(0.5f, Fill(bar.Red));
        Near(0.78f, Fill(bar.White));
        // Fifteen frames of 0.02 close the 0.3 gap. White stays visible on the frame it lands and
        // is hidden on the next.
        Frames(14);
        Near(0.5f, Fill(bar.White));
        Assert.Equal(1f, bar.White.alpha);
        Frames(1);
        Assert.Equal(0f, bar.White.alpha);

        // Rising to 70 shows green at 0.7 at once while Value stays 50. Red then climbs 0.02 per
        // frame, reaching 0.7 after ten frames.
        bar.SetMotionValue(70f);
        Assert.Equal(1f, bar.Green.alpha);
        Assert.Equal(50f, bar.Value);
        Frames(1);
        Near(0.52f, Fill(bar.Red));
        Near(0.7f, Fill(bar.Green));
        Frames(9);
        Near(0.7f, Fill(bar.Red));
        Frames(1);
        Assert.Equal(0f, bar.Green.alpha);
    }

    [Fact]
    public void MotionBar_clamps_to_0_and_Max_and_steps_a_fiftieth_of_Max()
    {
        MotionBar bar = Bar<MotionBar>();
        Frames(1);

        // Lowering Max below the current 80 clamps Value to 40.
        bar.Max = 40f;
        Assert.Equal(40f, bar.Value);
        bar.SetMotionValue(-5f);
        Assert.Equal(0f, bar.Value);
        // 150 is clamped to Max 40. The first frame moves Value by 40 / 50 = 0.8, while green
        // fills at once.
        bar.SetMotionValue(150f);
        Frames(1);
        Near(0.8f, bar.Value);
        Near(1f, Fill(bar.Green));
    }

    [Fact]
    public void BloodBar_fades_in_fills_the_casting_slider_then_hides_it()
    {
        BloodBar bar = Bar<BloodBar>();
        UIWidget widget = bar.GetComponent<UIWidget>();
        bar.Label = Child(bar.gameObject).AddComponent<UILabel>();
        bar.BgSing = Child(bar.gameObject).AddComponent<UISprite>();
        bar.Sing = Child(bar.gameObject).AddComponent<UISprite>();
        UISlider slider = bar.Sing.gameObject.AddComponent<UISlider>();

        // At 0.1 s frames the widget is still transparent at 0.5 s, about half faded in at 0.9 s
        // and fully shown by 1.4 s.
        Frames(5, 0.1f);
        Near(0f, widget.alpha);
        Assert.False(bar.Sing.gameObject.activeSelf);
        Frames(4, 0.1f);
        Near(0.5f, widget.alpha, 0.01f);
        Frames(5, 0.1f);
        Assert.Equal(1f, widget.alpha);

        // SetSing shows the slider and its background. The slider is half full at 0.5 s, full by
        // 1.1 s, and both are hidden after that.
        bar.SetSing(1f);
        Assert.True(bar.Sing.gameObject.activeSelf && bar.BgSing.gameObject.activeSelf);
        Frames(5, 0.1f);
        Near(0.5f, slider.value);
        Assert.True(bar.Sing.gameObject.activeSelf);
        Frames(6, 0.1f);
        Assert.Equal(1f, slider.value);
        Assert.False(bar.Sing.gameObject.activeSelf || bar.BgSing.gameObject.activeSelf);
    }

    static BloodBar3D Bar3D(bool alwaysShow)
    {
        GameObject go = new GameObject();
        // The widget starts half visible so the test can see the bar hide itself on the first
        // frame.
        go.AddComponent<UIWidget>().alpha = 0.5f;
        BloodBar3D bar = go.AddComponent<BloodBar3D>();
        bar._alwaysShow = alwaysShow;
        bar._hp = Child(go).AddComponent<UIProgressBar>();
        bar._hpMotion = Child(go).AddComponent<UIProgressBar>();
        bar._sp = Child(go).AddComponent<UIProgressBar>();
        return bar;
    }

    [Fact]
    public void BloodBar3D_drains_the_trailing_bar_with_motion_and_jumps_without()
    {
        BloodBar3D bar = Bar3D(false);
        Frames(1);
        Assert.Equal(0f, bar.GetComponent<UIWidget>().alpha);

        // With motion the hp bar jumps to 0.5 while the trailing bar drains 0.02 per frame. It
        // needs 25 frames, and the 30 frames here leave margin for it to finish and hide.
        bar.SetHpPercent(0.5f, true);
        Assert.Equal(0.5f, bar._hp.value);
        Frames(1);
        Near(0.98f, bar._hpMotion.value);
        Assert.True(bar._hpMotion.gameObject.activeSelf);
        Frames(30);
        Assert.Equal(0.5f, bar._hpMotion.value);
        Assert.False(bar._hpMotion.gameObject.activeSelf);
        Assert.Equal(1f, bar.GetComponent<UIWidget>().alpha);

        // Without motion both bars jump together.
        bar.SetHpPercent(0.2f, false);
        Assert.Equal(0.2f, bar._hp.value);
        Assert.Equal(0.2f, bar._hpMotion.value);
        bar.SetSpPercent(0.4f);
        Assert.Equal(0.4f, bar._sp.value);
    }

    [Fact]
    public void BloodBar3D_fades_out_after_the_hide_time_unless_always_shown()
    {
        BloodBar3D bar = Bar3D(false), always = Bar3D(true);
        UIWidget widget = bar.GetComponent<UIWidget>();
        Frames(1, 0.1f);
        bar.SetHpPercent(2f, false); // clamped to the full bar it already shows: no change, no show
        Frames(1, 0.1f);
        Assert.Equal(0f, widget.alpha);
        bar.SetHpPercent(0.5f, false);

        // After a real change the bar stays fully visible for 79 frames of 0.1 s and fades out
        // within the next ten. The always-shown bar stays at alpha 1.
        Frames(79, 0.1f);
        Assert.Equal(1f, widget.alpha);
        Frames(10, 0.1f);
        Assert.Equal(0f, widget.alpha);
        Assert.Equal(1f, always.GetComponent<UIWidget>().alpha);
    }
}

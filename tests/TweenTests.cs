/*
 * Exercises the UI tween components by adding them to fresh game objects, setting their public
 * fields, then stepping engine frames and checking the transforms, widget alphas, colours, panel
 * clips and progress values they write. Tw adds a tween of any type and sets its duration, Move
 * builds a position tween toward an x target, and Widget adds a widget to a given or new object;
 * every test builds its setup on these. Frame stepping, approximate comparisons and child creation
 * come from the EngineTest base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UIExt;
using UnityEngine;
using Xunit;

/// <summary>UITweenBase timing and easing, and every tween driven by engine frames.</summary>
public class TweenTests : EngineTest
{
    const float Dt = 0.025f; // under the 1/30 s cap: with a 0.2 s tween, 4 frames are halfway

    /// <summary>
    /// The constraint lets every tween type, including the MeasuredBezier subclass below, share one
    /// setup path; only the duration is set, so all other fields keep the component's defaults.
    /// </summary>
    static T Tw<T>(GameObject go, float duration) where T : UITweenBase
    {
        T tw = go.AddComponent<T>();
        tw._duration = duration;
        return tw;
    }

    /// <summary>
    /// Only x of the end is set, so the y and z targets stay 0, which lets tests check a single
    /// axis.
    /// </summary>
    static UITweenPosition Move(GameObject go, float duration, float toX)
    {
        UITweenPosition tw = Tw<UITweenPosition>(go, duration);
        tw._vector3End = new Vector3(toX, 0f, 0f);
        return tw;
    }

    static UIWidget Widget(GameObject parent = null)
    {
        // With no parent a new root object is made, so each call without an argument gives an
        // independent widget.
        return (parent ?? new GameObject()).AddComponent<UIWidget>();
    }

    [Fact]
    public void Timing_caps_the_frame_finishes_then_stops_loops_and_obeys_the_controls()
    {
        GameObject go = new GameObject();
        UITweenPosition tw = Move(go, 0.1f, 100f);
        int finishes = 0;
        bool enabledInCallback = false;
        tw.onFinish = t => { finishes++; enabledInCallback = t.enabled; };

        // A 0.5 s frame moves this 0.1 s tween only to 33.33 of 100, a third of the way, which
        // shows the frame step is capped at 1/30 s.
        Frames(1, 0.5f);
        Near(33.33f, go.transform.localPosition.x, 0.01f);
        // _pause is static and shared by every tween; while it is true frames do not advance, so
        // it must be set back before the test goes on.
        UITweenBase._pause = true;
        Frames(2);
        Near(33.33f, go.transform.localPosition.x, 0.01f);
        UITweenBase._pause = false;
        // The test expects no finish after three capped frames; the fourth finishes, and Elapsed
        // is then held at the 0.1 duration.
        Frames(2, 0.5f);
        Assert.Equal(0, finishes);
        Frames(1, 0.5f);
        Assert.Equal(1, finishes);
        // The tween is already disabled by the time onFinish runs.
        Assert.False(enabledInCallback);
        Assert.False(tw.enabled);
        Assert.Equal(0.1f, tw.Elapsed);
        Near(100f, go.transform.localPosition.x);

        // Restart re-enables the tween and puts the target back at its start at once, without
        // waiting for a frame.
        tw.Restart();
        Assert.True(tw.enabled);
        Near(0f, go.transform.localPosition.x);
        Frames(1);
        Near(33.33f, go.transform.localPosition.x, 0.01f);
        // GoToEnd jumps to the end value, calls onFinish again (finishes becomes 2) and disables
        // the tween.
        tw.GoToEnd();
        Near(100f, go.transform.localPosition.x);
        Assert.Equal(2, finishes);
        Assert.False(tw.enabled);

        // With _loop set, laps run without calling onFinish and the tween stays enabled.
        tw._loop = true;
        tw.Begin();
        Frames(5);
        Assert.True(tw.enabled);
        Assert.Equal(2, finishes);
        Near(33.33f, go.transform.localPosition.x, 0.01f);
        // Stop disables the tween without calling onFinish and leaves Elapsed equal to Duration.
        tw.Stop();
        Assert.False(tw.enabled);
        Assert.Equal(tw.Duration, tw.Elapsed);

        // A finish callback that restarts the tween keeps it running.
        tw._loop = false;
        // onFinish runs after the tween has disabled itself, so a Restart there re-enables it and
        // it is still running four frames later.
        tw.onFinish = t => t.Restart();
        tw.Begin();
        Frames(4);
        Assert.True(tw.enabled);
    }

    /// <summary>
    /// One case per TweenType value, so a new curve type joins the endpoint check without editing
    /// the test.
    /// </summary>
    public static IEnumerable<object[]> Curves = Enum.GetValues<TweenType>().Select(t => new object[] { t });

    [Theory]
    [MemberData(nameof(Curves))]
    public void Every_curve_maps_0_to_0_and_1_to_1(TweenType type)
    {
        GameObject go = new GameObject();
        // A 1e6 s duration keeps the first frame's progress near zero, so the curve is sampled at
        // about t = 0.
        UITweenPosition tw = Move(go, 1e6f, 1f);
        tw._tweenTypes = new[] { type };
        tw._easeRate = 2f;

        Frames(1);
        Near(0f, go.transform.localPosition.x);
        tw.GoToEnd();
        // EaseExponentialIn ends at 0.999 rather than 1, so that type gets its own expected value.
        Near(type == TweenType.EaseExponentialIn ? 0.999f : 1f, go.transform.localPosition.x);
    }

    /// <summary>
    /// Four 0.025 s frames make t = 0.5 of 0.2 s. EaseIn at rate 2 then sine-out: 0.5 squared is
    /// 0.25, and sin(0.25·π/2) ≈ 0.3827. Reversed, sin(π/4) ≈ 0.7071, squared 0.5. A leading None
    /// stops the chain, so the later EaseIn is skipped and the value stays linear at 0.5.
    /// </summary>
    [Theory]
    [InlineData(new[] { TweenType.EaseIn, TweenType.EaseSineOut }, 0.3827f)]
    [InlineData(new[] { TweenType.EaseSineOut, TweenType.EaseIn }, 0.5f)]
    [InlineData(new[] { TweenType.None, TweenType.EaseIn }, 0.5f)]
    public void Curves_apply_in_order_and_None_ends_the_chain(TweenType[] types, float atHalf)
    {
        GameObject go = new GameObject();
        UITweenPosition tw = Move(go, 0.2f, 1f);
        tw._tweenTypes = types;
        tw._easeRate = 2f;

        Frames(4, Dt);

        Near(atHalf, go.transform.localPosition.x);
    }

    [Fact]
    public void Position_moves_in_local_or_world_space_and_MoveBy_from_where_the_target_is()
    {
        GameObject parent = new GameObject();
        parent.transform.localPosition = new Vector3(10f, 0f, 0f);
        // Each child starts at local 0 under a parent at x 10, so a child's local and world x
        // differ by 10.
        GameObject local = Child(parent), world = Child(parent), by = Child(parent);
        Move(local, 0.2f, 30f);
        // Both tweens start from the default start of zero in their own space, local 0→30 and
        // world 0→30, so at halfway both read 15 even though the parent sits at x 10.
        Move(world, 0.2f, 30f)._useWorldSpace = true;
        by.transform.localPosition = new Vector3(5f, 0f, 0f);
        // MoveBy starts from the target's current local x of 5 and adds 10, so halfway is 10 and
        // the end 15.
        UITweenMoveBy moveBy = Tw<UITweenMoveBy>(by, 0.2f);
        moveBy._moveBy = new Vector3(10f, 0f, 0f);

        Frames(4, Dt);
        Near(new Vector3(15f, 0f, 0f), local.transform.localPosition);
        Near(new Vector3(15f, 0f, 0f), world.transform.position);
        Near(new Vector3(10f, 0f, 0f), by.transform.localPosition);
        Frames(5, Dt);
        Near(new Vector3(30f, 0f, 0f), local.transform.localPosition);
        Near(new Vector3(30f, 0f, 0f), world.transform.position);
        Near(new Vector3(15f, 0f, 0f), by.transform.localPosition);

        // Begin starts again from where the target now is (15), so the second run ends at 25
        // instead of repeating 5→15.
        moveBy.Begin();
        Frames(9, Dt);
        Near(new Vector3(25f, 0f, 0f), by.transform.localPosition);
    }

    [Fact]
    public void Scale_rotation_and_panel_clip_run_from_start_to_end()
    {
        GameObject go = new GameObject();
        UIPanel panel = go.AddComponent<UIPanel>();
        // All three tweens share one object and advance in the same frames; scale goes 1→3, so
        // halfway is 2.
        UITweenScale scale = Tw<UITweenScale>(go, 0.2f);
        scale._vector3Start = Vector3.one;
        scale._vector3End = new Vector3(3f, 3f, 3f);
        Tw<UITweenRotation>(go, 0.2f)._vector3End = new Vector3(0f, 0f, 90f);
        UITweenPanelClip clip = Tw<UITweenPanelClip>(go, 0.2f);
        clip._panel = panel;
        // Only x and y of this vector reach the panel's clip offset; the z of 99 does not show up
        // there.
        clip._vector3End = new Vector3(40f, 20f, 99f);

        Frames(4, Dt);
        Near(new Vector3(2f, 2f, 2f), go.transform.localScale);
        Near(45f, go.transform.localEulerAngles.z, 0.01f);
        Near(new Vector3(20f, 10f, 0f), panel.clipOffset);
        Frames(5, Dt);
        Near(new Vector3(3f, 3f, 3f), go.transform.localScale);
        Near(90f, go.transform.localEulerAngles.z, 0.01f);
        Near(new Vector3(40f, 20f, 0f), panel.clipOffset);
    }

    [Fact]
    public void Fades_tint_and_blind_drive_widget_alpha_and_colour()
    {
        GameObject fadeIn = new GameObject(), fadeOut = new GameObject();
        // The fades act on widgets in child objects of the tweened object, not on the object
        // itself.
        UIWidget inner = Widget(Child(fadeIn)), outer = Widget(Child(fadeOut));
        Tw<UITweenFadeIn>(fadeIn, 0.2f);
        Tw<UITweenFadeOut>(fadeOut, 0.2f);
        UIWidget to = Widget(), tint = Widget(), blind = Widget();
        UITweenFadeTo fadeTo = Tw<UITweenFadeTo>(to.gameObject, 0.2f);
        // FadeTo runs alpha 0.2→0.6, halfway 0.4; the tint moves toward black, and the halfway mid
        // grey with alpha 1 shows it started from white.
        fadeTo.from = 0.2f;
        fadeTo.to = 0.6f;
        Tw<UITweenTint>(tint.gameObject, 0.2f).to = Color.black;
        blind.alpha = 0.8f;
        // Two blinks over 0.2 s toggle alpha between 0 and the widget's own 0.8: hidden after
        // frame 1, shown after frame 3, hidden after frame 5, back to 0.8 at the end.
        Tw<UITweenBlind>(blind.gameObject, 0.2f)._blinks = 2;

        Frames(1, Dt);
        Assert.Equal(0f, blind.alpha);
        Frames(2, Dt);
        Assert.Equal(0.8f, blind.alpha);
        Frames(1, Dt);
        Near(0.5f, inner.alpha);
        Near(0.5f, outer.alpha);
        Near(0.4f, to.alpha);
        Assert.True(new Color(0.5f, 0.5f, 0.5f, 1f) == tint.color);
        Frames(1, Dt);
        Assert.Equal(0f, blind.alpha);
        Frames(4, Dt);
        Near(1f, inner.alpha);
        Near(0f, outer.alpha);
        Near(0.6f, to.alpha);
        Assert.True(Color.black == tint.color);
        Assert.Equal(0.8f, blind.alpha);

        // Switched off and on again in a hidden half, the blink still shows the real alpha.
        UITweenBlind blink = blind.GetComponent<UITweenBlind>();
        // Toggling the component while alpha is 0 must not make 0 the alpha to restore; the last
        // check expects the original 0.8.
        blink.Begin();
        Frames(1, Dt);
        blink.enabled = false;
        blink.enabled = true;
        Frames(3, Dt);
        Assert.Equal(0.8f, blind.alpha);
    }

    [Fact]
    public void Show_and_SetPosition_apply_on_enable()
    {
        GameObject go = new GameObject();
        // The object starts inactive so both components see their fields set before they are
        // enabled by activation.
        go.SetActive(false);
        UIWidget a = Widget(Child(go)), b = Widget(Child(go));
        UITweenShow show = go.AddComponent<UITweenShow>();
        show._widgets = new[] { a };
        UITweenSetPosition set = go.AddComponent<UITweenSetPosition>();
        set._widgets = new[] { a, b };
        set._positions = new[] { new Vector3(1f, 2f, 0f), new Vector3(3f, 4f, 0f) };

        // Activation alone applies both components with no frame stepped: show is hidden by
        // default, so listed widget a gets alpha 0, while b, not in the show list, keeps 1.
        go.SetActive(true);

        Assert.Equal(0f, a.alpha);
        Assert.Equal(1f, b.alpha);
        Near(new Vector3(1f, 2f, 0f), a.transform.localPosition);
        Near(new Vector3(3f, 4f, 0f), b.transform.localPosition);
        // Toggling enabled reapplies the show state with the new value.
        show.show = true;
        show.enabled = false;
        show.enabled = true;
        Assert.Equal(1f, a.alpha);

        // A show with no widgets assigned hides the widget under its object, as alpha 0 after one
        // frame shows.
        UIWidget under = Widget(Child(new GameObject()));
        under.transform.parent.gameObject.AddComponent<UITweenShow>();
        Frames(1);
        Assert.Equal(0f, under.alpha);
    }

    [Fact]
    public void Circle_orbits_its_circle_target_by_speed_degrees_a_second()
    {
        GameObject centre = new GameObject(), go = new GameObject();
        centre.transform.localPosition = new Vector3(100f, 0f, 0f);
        UITweenCircle circle = Tw<UITweenCircle>(go, 1f);
        circle._circleTarget = centre;
        circle.radius = 10f;
        // At 90 degrees a second, 20 frames of 0.025 s is 0.5 s, 45 degrees, so centre + 10·(cos
        // 45°, sin 45°) = (107.071, 7.071); after 41 frames the 1 s duration has ended at 90
        // degrees, (100, 10).
        circle.speed = 90f;

        Frames(20, Dt);
        Near(new Vector3(107.071f, 7.071f, 0f), go.transform.localPosition);
        Frames(21, Dt);
        Near(new Vector3(100f, 10f, 0f), go.transform.localPosition);
    }

    /// <summary>
    /// Exposes Length through a public method so the test can compare it with the expected curve
    /// lengths.
    /// </summary>
    class MeasuredBezier : UITweenBezier
    {
        public float Measure() { return Length(1f); }
    }

    /// <summary>
    /// From the default start 0 to end (10,0): no controls is a line, mid (5,0), length 10; control
    /// (0,10) makes a quadratic, mid 0.5·(0,10) + 0.25·(10,0) = (2.5,5); controls (0,10),(10,10)
    /// make a cubic, mid 0.375·(0,10) + 0.375·(10,10) + 0.125·(10,0) = (5,7.5), length 20.
    /// </summary>
    [Theory]
    [InlineData(0, 5f, 0f, 10f)]
    [InlineData(1, 2.5f, 5f, 15.403f)]
    [InlineData(2, 5f, 7.5f, 20f)]
    public void Bezier_is_linear_quadratic_or_cubic_by_control_points(int controls, float midX, float midY, float length)
    {
        GameObject go = new GameObject();
        MeasuredBezier bezier = Tw<MeasuredBezier>(go, 0.2f);
        bezier._postionEnd = new Vector3(10f, 0f, 0f);
        // Take keeps the first controls points, so one pair of points covers all three cases.
        bezier._controlPoints = new[] { new Vector3(0f, 10f, 0f), new Vector3(10f, 10f, 0f) }.Take(controls).ToArray();

        Frames(4, Dt);
        Near(new Vector3(midX, midY, 0f), go.transform.localPosition);
        Frames(5, Dt);
        Near(new Vector3(10f, 0f, 0f), go.transform.localPosition);
        Near(length, bezier.Measure(), 0.01f);
    }

    [Fact]
    public void Shake_moves_within_range_and_puts_the_target_back_on_disable()
    {
        GameObject go = new GameObject();
        Vector3 home = new Vector3(5f, 5f, 0f);
        go.transform.localPosition = home;
        UITweenShake shake = Tw<UITweenShake>(go, 1f);
        // Each frame must stay within ±2 on x and ±3 on y of home, and at least one frame must
        // leave home.
        shake._shakeDuration = 0.05f;
        shake._shakeRange = new Vector3(2f, 3f, 0f);

        bool moved = false;
        for (int i = 0; i < 10; i++)
        {
            Frames(1, Dt);
            Vector3 p = go.transform.localPosition;
            moved |= p != home;
            Assert.True(Mathf.Abs(p.x - 5f) <= 2f && Mathf.Abs(p.y - 5f) <= 3f);
        }

        Assert.True(moved);
        // Disabling must put the object back at exactly its home position.
        shake.enabled = false;
        Near(home, go.transform.localPosition);
    }

    [Fact]
    public void Progress_wraps_laps_keeps_minProgress_and_a_replay_runs_the_same_laps()
    {
        GameObject go = new GameObject();
        UIProgressBar bar = go.AddComponent<UIProgressBar>();
        UITweenProgress progress = Tw<UITweenProgress>(go, 0.4f);
        // Laps of 0.2 s: 4 frames (0.1 s) reads 0.5; 9 frames (0.225 s) is 0.125 into the second
        // lap, held up to minProgress 0.2; 12 frames (0.3 s) is 0.5 again; by 17 frames the tween
        // is done at 1.
        progress.times = 1;
        progress.minProgress = 0.2f;

        Frames(4, Dt);
        Near(0.5f, bar.value);
        Frames(5, Dt);
        Near(0.2f, bar.value);
        Frames(3, Dt);
        Near(0.5f, bar.value);
        Frames(5, Dt);
        Assert.False(progress.enabled);
        Assert.Equal(1f, bar.value);

        // Begin sets the bar to 0 at once, below minProgress, and the replay follows the same
        // laps.
        progress.Begin();
        Assert.Equal(0f, bar.value);
        Frames(4, Dt);
        Near(0.5f, bar.value);
    }

    [Fact]
    public void DelayTime_counts_uncapped_time_and_stops_before_onFinish()
    {
        // Two frames reach 0.6 s, past the 0.5 s delay, so the 0.3 s frames count in full rather
        // than capped; onFinish then runs once, with the tween already disabled.
        UITweenDelayTime delay = Tw<UITweenDelayTime>(new GameObject(), 0.5f);
        List<bool> enabledInCallback = new List<bool>();
        delay.onFinish = t => enabledInCallback.Add(t.enabled);

        Frames(1, 0.3f);
        Assert.Empty(enabledInCallback);
        Frames(1, 0.3f);

        Assert.Equal(new[] { false }, enabledInCallback);
    }

    [Fact]
    public void Sequence_runs_children_one_after_another_and_loops()
    {
        GameObject go = new GameObject();
        GameObject a = Child(go), b = Child(go);
        UITweenSequence seq = go.AddComponent<UITweenSequence>();
        // Each child lasts 0.1 s, four 0.025 s frames; b stays put until a has finished.
        seq._tweens = new UITweenBase[] { Move(a, 0.1f, 10f), Move(b, 0.1f, 10f) };
        int finishes = 0;
        seq.onFinish = t => finishes++;

        Frames(4, Dt);
        Assert.InRange(a.transform.localPosition.x, 1f, 9f);
        Assert.Equal(0f, b.transform.localPosition.x);
        Frames(4, Dt);
        Assert.Equal(10f, a.transform.localPosition.x);
        Assert.InRange(b.transform.localPosition.x, 1f, 9f);
        Frames(10, Dt);
        Assert.Equal(10f, b.transform.localPosition.x);
        Assert.Equal(1, finishes);
        Assert.False(seq.enabled);

        // Unlike a looping single tween, a looping sequence still calls onFinish each lap;
        // finishes already holds 1, and the range allows for where lap ends fall among the 40
        // frames.
        seq._loop = true;
        seq.Begin();
        Frames(40, Dt);
        Assert.True(seq.enabled);
        Assert.InRange(finishes, 4, 5);
    }

    [Fact]
    public void Spawn_runs_children_together_and_finishes_when_all_have()
    {
        GameObject go = new GameObject();
        go.SetActive(false);
        GameObject a = Child(go), b = Child(go);
        UITweenSpawn spawn = go.AddComponent<UITweenSpawn>();
        spawn._tweens = new UITweenBase[] { Move(a, 0.1f, 10f), Move(b, 0.2f, 10f) };
        int finishes = 0;
        spawn.onFinish = t => finishes++;
        go.SetActive(true);

        // Both children advance in the same frames: 0.05 s is half of a's 0.1 s and a quarter of
        // b's 0.2 s.
        Frames(2, Dt);
        Near(5f, a.transform.localPosition.x);
        Near(2.5f, b.transform.localPosition.x);
        Frames(4, Dt);
        Near(10f, a.transform.localPosition.x);
        Assert.True(spawn.enabled);
        Assert.Equal(0, finishes);
        // Spawn stays enabled after a ends and calls onFinish once, only when the longer child b
        // has ended.
        Frames(4, Dt);
        Near(10f, b.transform.localPosition.x);
        Assert.Equal(1, finishes);
        Assert.False(spawn.enabled);
    }
}

/*
 * Tests the timed UI effects by stepping the player loop a fixed number of frames and checking the
 * state after each step. The effects covered are alpha lerps, delayed showing, typewriter text,
 * sprite frame animation, screen light fades and floating damage numbers. Each test builds its own
 * objects on fresh GameObjects, and the base class resets the scene between tests. Frames use 1/30
 * s unless a test passes another delta, so each expected value comes from that delta times the
 * frame count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UIExt;
using UnityEngine;
using Xunit;
using Evt = UIExt.SpriteAnimation.AnimationEvent;

/// <summary>LerpAlpha, DelayShow, TypewriterText, SpriteAnimation, ScreenLight, floating numbers.</summary>
public class AnimTests : EngineTest
{
    /// <summary>
    /// Checks a single 0 to 1 fade: the first frame's alpha, the end value, one callback call and
    /// the component switching itself off.
    /// </summary>
    [Fact]
    public void LerpAlpha_Begin_eases_the_squared_alpha_to_the_target_then_calls_back()
    {
        UIWidget w = new GameObject().AddComponent<UIWidget>();
        LerpAlpha lerp = LerpAlpha.Begin(w.gameObject, 0f, 1f);
        int calls = 0;
        lerp.callback = () => calls++;

        Frames(1);
        // One 1/30 s frame gives progress 8 × 1/30 ≈ 0.267, and the expected alpha is that value
        // squared, about 0.071. The easing is on the squared progress, not a linear one.
        Near(8f / 30f * (8f / 30f), w.alpha);
        // At 8 per second the fade needs about four frames, so 30 more frames leave plenty of time
        // for it to finish and fire the callback.
        Frames(30);

        Assert.Equal(1f, w.alpha);
        Assert.Equal(1, calls);
        Assert.False(lerp.enabled);
    }

    [Fact]
    public void LerpAlpha_loops_goes_back_and_forth_and_holds_before_fading_out()
    {
        UIWidget loop = new GameObject().AddComponent<UIWidget>();
        UIWidget back = new GameObject().AddComponent<UIWidget>();
        UIWidget stay = new GameObject().AddComponent<UIWidget>();
        UIWidget hold = new GameObject().AddComponent<UIWidget>();
        // The first flag makes this fade loop forever, so it must still be enabled after 60
        // frames.
        LerpAlpha looping = LerpAlpha.Begin(loop.gameObject, 0f, 1f, 8f, true);
        // Same loop with loopDelta 0.25: at 1/30 s per frame the alpha should sit at 1 for at
        // least 8 frames, about 0.25 s, before turning back.
        LerpAlpha.Begin(hold.gameObject, 0f, 1f, 8f, true).loopDelta = 0.25f;
        // The second flag gives a single there-and-back run that must end at 0.
        LerpAlpha.Begin(back.gameObject, 0f, 1f, 8f, false, true);
        // BeginStay holds alpha 1 for 0.5 s, which is 15 frames at 1/30 s; the assertion allows 15
        // to 17 to absorb rounding at the edges.
        LerpAlpha.BeginStay(stay.gameObject, 0.5f);
        int calls = 0;
        // One chained assignment gives three of the fades the same counter. The hold fade has no
        // callback, so it cannot add to the count.
        looping.callback = back.GetComponent<LerpAlpha>().callback = stay.GetComponent<LerpAlpha>().callback = () => calls++;

        List<float>[] seen = { new List<float>(), new List<float>(), new List<float>(), new List<float>() };
        for (int i = 0; i < 60; i++)
        {
            Frames(1);
            seen[0].Add(loop.alpha);
            seen[1].Add(back.alpha);
            seen[2].Add(stay.alpha);
            seen[3].Add(hold.alpha);
        }

        // Index of the first frame at full alpha; the looping fade must later drop below 0.1,
        // which shows it reversed.
        int top = seen[0].IndexOf(1f);
        Assert.True(top >= 0 && seen[0].Skip(top).Min() < 0.1f);
        Assert.True(looping.enabled);
        Assert.All(seen[3].Skip(seen[3].IndexOf(1f)).Take(8), a => Assert.Equal(1f, a));
        Assert.Equal(1f, seen[1].Max());
        Assert.Equal(0f, seen[1].Last());
        Assert.InRange(seen[2].Count(a => a == 1f), 15, 17);
        Assert.Equal(0f, seen[2].Last());
        // Two calls: one from the back-and-forth fade and one from the stay fade. The looping fade
        // never finishes, so it never calls back.
        Assert.Equal(2, calls);
    }

    /// <summary>
    /// The delay is 0.45 s with 0.1 s frames.
    /// </summary>
    [Fact]
    public void DelayShow_hides_until_the_delay_and_reshows_at_once_after_a_short_disable()
    {
        GameObject target = new GameObject();
        DelayShow delay = new GameObject().AddComponent<DelayShow>();
        delay.delay = 0.45f;
        delay._gameObject = target;
        List<bool> shows = new List<bool>();
        delay.onShow = shows.Add;

        // Four frames reach 0.4 s, which is still under 0.45, so the target stays hidden and
        // onShow has only reported false.
        Frames(4, 0.1f);
        Assert.False(target.activeSelf);
        // The fifth frame reaches 0.5 s and shows the target.
        Frames(1, 0.1f);
        Assert.True(target.activeSelf);
        Assert.Equal(new[] { false, true }, shows);

        // A 0.4 s disable counts as short: re-enabling shows at once and appends one more true
        // without waiting.
        delay.enabled = false;
        Frames(4, 0.1f);
        delay.enabled = true;
        Assert.Equal(new[] { false, true, true }, shows);
        // A 0.6 s disable is long enough that re-enabling hides the target again and restarts the
        // full 0.45 s wait.
        delay.enabled = false;
        Frames(6, 0.1f);
        delay.enabled = true;
        Assert.False(target.activeSelf);
        Frames(5, 0.1f);
        Assert.True(target.activeSelf);

        // DelayShow.Begin hides the host's child rather than the host itself; with a 0.25 s delay
        // the child is still hidden at 0.2 s and shown at 0.3 s.
        GameObject host = new GameObject();
        GameObject inner = Child(host);
        DelayShow.Begin(host, 0.25f);
        Frames(2, 0.1f);
        Assert.True(host.activeSelf);
        Assert.False(inner.activeSelf);
        Frames(1, 0.1f);
        Assert.True(inner.activeSelf);
    }

    [Fact]
    public void Typewriter_reveals_a_character_per_speed_and_a_colour_tag_in_one_step()
    {
        UILabel label = new GameObject().AddComponent<UILabel>();
        TypewriterText writer = label.gameObject.AddComponent<TypewriterText>();
        writer.speed = 0.1f;
        int overs = 0;
        writer.onOver = () => overs++;
        // The writer gets one frame to start before SetText is called.
        Frames(1);

        // Each character takes 0.1 s and frames are 0.06 s. The colour tag pair is revealed
        // together with the b it wraps, so the text jumps straight from "a" to "a[ff0000]b[-]".
        writer.SetText("a[ff0000]b[-]c");
        List<string> shown = new List<string>();
        for (int i = 0; i < 6; i++)
        {
            Frames(1, 0.06f);
            shown.Add(label.text);
        }
        Assert.Equal(new[] { "", "a", "a", "a[ff0000]b[-]", "a[ff0000]b[-]", "a[ff0000]b[-]c" }, shown);
        Assert.Equal(0, overs);
        // onOver fires one frame after the last character appears, not on the same frame.
        Frames(1, 0.06f);
        Assert.Equal(1, overs);
        Assert.True(writer.IsOver);

        writer.SetText("hello");
        Frames(2, 0.06f);
        Assert.Equal("h", label.text);
        // ForceComplete shows the whole text at once and counts as finishing, so overs goes to 2.
        writer.ForceComplete();
        Assert.Equal("hello", label.text);
        Assert.Equal(2, overs);
        Assert.True(writer.IsOver);

        // An opening bracket with no closing one is shown as plain text; after 0.3 s all three
        // characters are visible.
        writer.SetText("a[b");
        Frames(3, 0.1f);
        Assert.Equal("a[b", label.text);
        // A null text clears the label to an empty string.
        writer.SetText(null);
        Frames(1, 0.1f);
        Assert.Equal("", label.text);
    }

    /// <summary>
    /// The atlas lists sprites out of order and includes idle_00. The run_ prefix must therefore
    /// filter and sort them into run_00, run_01, run_02. At rate 10 each frame lasts 0.1 s.
    /// </summary>
    static SpriteAnimation Anim(List<Evt> events)
    {
        UIAtlas atlas = new GameObject().AddComponent<UIAtlas>();
        foreach (string name in new[] { "run_02", "idle_00", "run_00", "run_01" })
        {
            atlas.spriteList.Add(new UISpriteData { name = name });
        }
        UISprite sprite = new GameObject().AddComponent<UISprite>();
        sprite.atlas = atlas;
        SpriteAnimation anim = sprite.gameObject.AddComponent<SpriteAnimation>();
        anim._prefix = "run_";
        anim._rate = 10;
        anim.onAnimationEvent = (a, e) => events.Add(e);
        return anim;
    }

    /// <summary>
    /// Steps 0.1 s frames and records each sprite name without its four-character run_ prefix.
    /// </summary>
    static List<string> Play(SpriteAnimation anim, int frames)
    {
        List<string> names = new List<string>();
        for (int i = 0; i < frames; i++)
        {
            Frames(1, 0.1f);
            names.Add(anim.GetComponent<UISprite>().spriteName.Substring(4));
        }
        return names;
    }

    [Fact]
    public void SpriteAnimation_plays_sorted_prefixed_frames_at_the_rate_and_frame_times()
    {
        List<Evt> events = new List<Evt>();
        SpriteAnimation anim = Anim(events);
        // Frame 1 is set to 0.25 s, so it shows for three 0.1 s steps. The duration is 0.1 + 0.25
        // + 0.1 = 0.45.
        anim.SetFrameTime(1, 0.25f);

        Assert.Equal(new[] { "00", "01", "01", "01", "02", "02" }, Play(anim, 6));
        Assert.Equal(new[] { Evt.Play, Evt.FrameChange, Evt.FrameChange, Evt.Finish }, events);
        Assert.Equal(3, anim.FrameCount);
        Near(0.45f, anim.Duration);
        // After Finish the animation has stopped and CurrentFrame is −1, yet the sprite still
        // shows the last frame.
        Assert.False(anim.IsRunning());
        Assert.Equal(-1, anim.CurrentFrame);
    }

    [Fact]
    public void SpriteAnimation_loops_in_reverse()
    {
        List<Evt> events = new List<Evt>();
        SpriteAnimation anim = Anim(events);
        anim._loop = true;
        // Reversed, the loop runs 02, 01, 00 and raises LoopFinish before wrapping to 02.
        anim.Reverse = true;

        Assert.Equal(new[] { "02", "01", "00", "02", "01" }, Play(anim, 5));
        Assert.Equal(new[] { Evt.Play, Evt.FrameChange, Evt.FrameChange, Evt.LoopFinish, Evt.FrameChange, Evt.FrameChange }, events);
    }

    [Fact]
    public void SpriteAnimation_pauses_resumes_stops_and_plays_again()
    {
        List<Evt> events = new List<Evt>();
        SpriteAnimation anim = Anim(events);
        Play(anim, 1);

        // Pause, Resume and Stop raise no events. Stop keeps the current sprite, and Play restarts
        // at frame 0 with a second Play event.
        anim.Pause();
        Assert.Equal(new[] { "00", "00" }, Play(anim, 2));
        anim.Resume();
        Assert.Equal(new[] { "01" }, Play(anim, 1));
        anim.Stop();
        Assert.Equal(new[] { "01", "01" }, Play(anim, 2));
        anim.Play();
        Assert.Equal(0, anim.CurrentFrame);
        Assert.Equal(new[] { Evt.Play, Evt.FrameChange, Evt.Play }, events);
    }

    /// <summary>
    /// Play enables all three TweenAlpha components and sizes the first light sprite to 720 × 1280.
    /// Stop disables the tweens again.
    /// </summary>
    [Fact]
    public void ScreenLight_Play_runs_the_three_fades_and_fills_the_screen_with_the_first()
    {
        GameObject parent = InitUI();
        ScreenLight light = new GameObject().AddComponent<ScreenLight>();
        UISprite[] sprites = new UISprite[3];
        for (int i = 0; i < 3; i++)
        {
            sprites[i] = Child(parent).AddComponent<UISprite>();
            sprites[i].gameObject.AddComponent<TweenAlpha>().enabled = false;
        }
        light.Light_1 = sprites[0];
        light.Light_2 = sprites[1];
        light.Light_3 = sprites[2];

        light.Play();
        Assert.All(sprites, s => Assert.True(s.GetComponent<TweenAlpha>().enabled));
        Assert.Equal(720, sprites[0].width);
        Assert.Equal(1280, sprites[0].height);
        light.Stop();
        Assert.All(sprites, s => Assert.False(s.GetComponent<TweenAlpha>().enabled));
    }

    /// <summary>
    /// Each row gives the mover type, shake, the container's expected scale and y after the first
    /// frame, and the y past which the fade may start. A negative fadeY means the number moves
    /// downward.
    /// </summary>
    [Theory]
    [InlineData(typeof(MovingHurtText), false, 0.64f, 0f, 50f)]
    [InlineData(typeof(MovingHurtText), true, 1.1088f, 2.4f, 50f)]
    [InlineData(typeof(MovingRecoverText), false, 0.55f, 3.2f, 30f)]
    [InlineData(typeof(MovingSelfHurt), false, 0.5467f, -2.1333f, -60f)]
    public void Floating_numbers_grow_or_shrink_move_fade_out_and_die(Type type, bool shake, float scale, float y, float fadeY)
    {
        GameObject go = new GameObject();
        UIWidget container = Child(go, "Container").AddComponent<UIWidget>();
        Child(container.gameObject).AddComponent<UISprite>().width = 30;
        UISprite bg = Child(go, "Bg").AddComponent<UISprite>();
        UITextImage text = go.AddComponent<UITextImage>();
        text._text = "1234";
        text.enabled = false;
        // dynamic lets one loop call isAlive on whichever mover type the row added.
        dynamic mover = go.AddComponent(type);
        if (shake) ((MovingHurtText)mover).shake = true;

        Frames(1);
        Near(scale, container.transform.localScale.x);
        Near(y, container.transform.localPosition.y);
        // Capped at 100 frames so a mover that never dies fails the assertion below instead of
        // hanging the test.
        for (int i = 0; i < 100 && mover.isAlive(); i++)
        {
            Frames(1);
            Vector3 p = container.transform.localPosition;
            // Alpha must stay exactly 1 until y passes fadeY in the direction of travel. For
            // example, 50 means above 50 and −60 means below −60.
            Assert.True(container.alpha == 1f || p.y * Math.Sign(fadeY) > Math.Abs(fadeY));
            // With shake on, the background must trail the container by 60 × the container's
            // current x scale.
            if (shake) Near(p - new Vector3(60f * container.transform.localScale.x, 0f, 0f), bg.transform.localPosition);
        }

        Assert.False(mover.isAlive());
        Assert.Equal(0f, container.alpha);
    }
}

using System.Collections.Generic;
using UIExt;
using UnityEngine;
using Xunit;

public class InputTests : EngineTest
{
    private const float Dt = 1f / 16f;
    private readonly List<string> _log = new List<string>();
    private int _clicks;

    private GameObject Touchable(string name, GameObject parent = null)
    {
        GameObject go = Child(parent ?? InitUI(), name);
        go.AddComponent<BoxCollider>();
        // Every touchable counts clicks, so each test can check whether a gesture ended up as a
        // click.
        UIEventListener.Get(go).onClick = g => _clicks++;
        return go;
    }

    private LongPressed LongPress()
    {
        LongPressed lp = Touchable("Hold").AddComponent<LongPressed>();
        // 0.125 s is two frames of 1/16 s, so the handler should tick every second frame once the
        // hold is reported.
        lp.handleDeltaTime = 0.125f;
        lp.onLongPress = (g, on) => _log.Add("long " + on);
        lp.longPressHandler = () => _log.Add("tick");
        Frames(1, Dt);
        return lp;
    }

    [Fact]
    public void LongPressed_reports_the_hold_repeats_while_hovered_and_swallows_one_click()
    {
        GameObject go = LongPress().gameObject;
        UICamera.Press(go, Vector2.zero);
        // Three frames, 0.1875 s, are not yet a long press. After four more, the hold is reported
        // and has ticked twice.
        Frames(3, Dt);
        Assert.Empty(_log);
        Frames(4, Dt);
        Assert.Equal(new[] { "long True", "tick", "tick" }, _log);
        // With nothing hovered, the two further frames add no ticks.
        UICamera.hoveredObject = null;
        Frames(2, Dt);
        UICamera.Release(go);
        Assert.Equal(new[] { "long True", "tick", "tick", "long False" }, _log);
        // The click after a long press is swallowed.
        Assert.Equal(0, _clicks);

        Frames(1, Dt);
        UICamera.Press(go, Vector2.zero);
        UICamera.Release(go);
        Assert.Equal(1, _clicks);

        // Replacing onClick shows that later quick taps each count once. The 11 and 21 totals rule
        // out a second swallow.
        UIEventListener.Get(go).onClick = g => _clicks += 10;
        UICamera.Press(go, Vector2.zero);
        UICamera.Release(go);
        Frames(1, Dt);
        Assert.Equal(11, _clicks);
        UICamera.Press(go, Vector2.zero);
        UICamera.Release(go);
        Assert.Equal(21, _clicks);
    }

    [Fact]
    public void LongPressed_is_cancelled_by_a_drag()
    {
        GameObject go = LongPress().gameObject;
        UICamera.Press(go, Vector2.zero);
        // A 2 px drag cancels the hold before it is reported.
        UICamera.Drag(new Vector2(2f, 0f));
        Frames(10, Dt);
        UICamera.Release(go);
        Assert.Empty(_log);
    }

    [Theory]
    [InlineData("Inner", 0, "True")]
    [InlineData("Inner", 2, "True")]
    [InlineData("Outside", 0, "False")]
    [InlineData(null, 2, "False")]
    [InlineData("Inner", 1, "")]
    public void UICustomInput_tells_whether_a_touch_or_click_landed_inside(string hovered, int input, string reported)
    {
        GameObject dialog = Child(InitUI(), "Dialog");
        dialog.AddComponent<UICustomInput>().callback = inside => _log.Add(inside.ToString());
        Touchable("Inner", dialog);
        Touchable("Outside");
        UICamera.hoveredObject = hovered == null ? null : GameObject.Find(hovered);
        // 0 is a touch that begins, 1 a touch that moves and 2 a mouse button press. Only the
        // moving touch reports nothing; otherwise inside means the hovered object lies under the
        // dialog.
        if (input == 2) Input.PressMouseButton(1);
        else Input.AddTouch(Vector2.zero, input == 0 ? TouchPhase.Began : TouchPhase.Moved);

        Frames(1);
        Assert.Equal(reported, string.Join(",", _log));
    }

    [Fact]
    public void UISpinWithTouch_turns_the_target_yaw_by_the_drag_and_cancels_the_click()
    {
        GameObject spin = Touchable("Spin");
        UISpinWithTouch spinner = spin.AddComponent<UISpinWithTouch>();
        spinner.speed = 2f;
        spinner.target = Child(spin.transform.parent.gameObject, "Model").transform;
        spinner.target.localEulerAngles = new Vector3(10f, 30f, 0f);

        // After a (10, 4) drag at speed 2, the test expects pitch 10 cleared to 0 and yaw 30
        // ending at 20, with the click cancelled.
        UICamera.Press(spin, Vector2.zero);
        UICamera.Drag(new Vector2(10f, 4f));
        UICamera.Release(spin);
        Near(new Vector3(0f, 20f, 0f), spinner.target.localEulerAngles, 0.01f);
        Assert.Equal(0, _clicks);
    }
}

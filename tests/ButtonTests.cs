using UIExt;
using UnityEngine;
using Xunit;

public class ButtonTests : EngineTest
{
    /// <summary>
    /// The grey icon tint with half alpha that the tests expect on pressed or disabled icons.
    /// </summary>
    private static readonly Color Grey = new Color(133f / 255f, 133f / 255f, 133f / 255f, 0.5f);

    private static T Button<T>(string name, string sprite) where T : UIButton
    {
        GameObject go = Child(InitUI(), name);
        go.AddComponent<UISprite>().spriteName = sprite;
        go.AddComponent<BoxCollider>().size = new Vector3(100f, 50f, 1f);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// IsGray marks labels that turn greyscale when the button is disabled. Labels without it are
    /// only darkened.
    /// </summary>
    private static UILabel Label(GameObject parent, Color color, bool gray)
    {
        UILabel label = Child(parent).AddComponent<UILabel>();
        label.color = color;
        label.IsGray = gray;
        return label;
    }

    private static void Tap(GameObject go)
    {
        UICamera.Press(go, Vector2.zero);
        UICamera.Release(go);
    }

    /// <summary>
    /// Press scales the button to 0.9 and grows the collider by 1 / 0.9, so 100 × 50 becomes about
    /// 111.1 × 55.6. Every colour channel of a plain label, alpha included, is multiplied by 0.9.
    /// </summary>
    [Fact]
    public void UIExtButton_shrinks_and_darkens_when_pressed_greys_when_disabled_and_restores()
    {
        UIExtButton button = Button<UIExtButton>("Btn", "btn");
        button.disabledSprite = "btn_off";
        GameObject go = button.gameObject;
        UILabel text = Label(go, new Color(1f, 0.5f, 0f, 1f), false);
        UILabel red = Label(go, new Color(1f, 0f, 0f, 1f), true);
        UILabel white = Label(go, Color.white, true);
        UISprite icon = Child(go).AddComponent<UISprite>();
        icon.color = new Color(1f, 1f, 1f, 0.5f);
        UISprite own = go.GetComponent<UISprite>();
        BoxCollider box = go.GetComponent<BoxCollider>();
        Frames(1);

        UICamera.Press(go, Vector2.zero);
        Near(new Vector3(0.9f, 0.9f, 1f), go.transform.localScale);
        Near(new Vector3(1000f / 9f, 500f / 9f, 10f / 9f), box.size);
        Assert.Equal(new Color(0.9f, 0.45f, 0f, 0.9f), text.color);
        Assert.Equal(Grey, icon.color);
        UICamera.Release(go);
        Near(Vector3.one, go.transform.localScale);
        Near(new Vector3(100f, 50f, 1f), box.size);
        Assert.Equal(new Color(1f, 0.5f, 0f, 1f), text.color);
        Assert.Equal(new Color(1f, 1f, 1f, 0.5f), icon.color);

        // When disabled, the plain label keeps the pressed darkening. Grey labels are desaturated:
        // red ends at 0.299, which matches the red luma weight, and white at 0.8. The sprite
        // switches to disabledSprite.
        button.isEnabled = false;
        Assert.Equal(new Color(0.9f, 0.45f, 0f, 0.9f), text.color);
        Assert.Equal(new Color(0.299f, 0.299f, 0.299f), red.color);
        Assert.Equal(new Color(0.8f, 0.8f, 0.8f), white.color);
        Assert.Equal(Grey, icon.color);
        Assert.Equal("btn_off", own.spriteName);
        button.isEnabled = true;
        Assert.Equal(new Color(1f, 0f, 0f, 1f), red.color);
        Assert.Equal(new Color(1f, 1f, 1f, 0.5f), icon.color);
        Assert.Equal("btn", own.spriteName);

        // With tweenColor off, the test only checks that the red label is red again after a
        // disable and enable round trip.
        button.tweenColor = false;
        button.isEnabled = false;
        button.isEnabled = true;
        Assert.Equal(new Color(1f, 0f, 0f, 1f), red.color);
    }

    /// <summary>
    /// Each tap flips toggle and swaps the normal sprite. A button that starts toggled shows "off"
    /// after its first tap.
    /// </summary>
    [Fact]
    public void UIToogleButton_flips_its_normal_sprite_on_each_press()
    {
        UIToogleButton button = Button<UIToogleButton>("Toggle", "off");
        button.toggleSprite = "on";
        UISprite sprite = button.GetComponent<UISprite>();
        Frames(1);

        Tap(button.gameObject);
        Assert.True(button.toggle);
        Assert.Equal("on", sprite.spriteName);
        Tap(button.gameObject);
        Assert.False(button.toggle);
        Assert.Equal("off", sprite.spriteName);

        UIToogleButton on = Button<UIToogleButton>("On", "off");
        on.toggleSprite = "on";
        on.toggle = true;
        Frames(1);
        Tap(on.gameObject);
        Assert.Equal("off", on.GetComponent<UISprite>().spriteName);
    }

    /// <summary>
    /// Select(true) sets the normal, hover and pressed sprites all to selectedSprite, so pressing
    /// keeps the selected look. Select(false) restores "tab" to all three.
    /// </summary>
    [Fact]
    public void UITabButton_Select_swaps_all_three_sprites_and_back()
    {
        UITabButton tab = Button<UITabButton>("Tab", "tab");
        tab.selectedSprite = "tab_sel";
        UISprite sprite = tab.GetComponent<UISprite>();
        Frames(1);

        tab.Select(true);
        Assert.Equal(new[] { "tab_sel", "tab_sel", "tab_sel" }, new[] { tab.normalSprite, tab.hoverSprite, tab.pressedSprite });
        UICamera.Press(tab.gameObject, Vector2.zero);
        Assert.Equal("tab_sel", sprite.spriteName);
        // Releasing over nothing ends the press without a click on the tab.
        UICamera.Release(null);
        tab.Select(false);
        Assert.Equal(new[] { "tab", "tab", "tab" }, new[] { tab.normalSprite, tab.hoverSprite, tab.pressedSprite });
        Assert.Equal("tab", sprite.spriteName);
    }
}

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

    [Fact]
    public void AdapterInfo_on_a_wide_screen_scales_the_width_up()
    {
        Screen.width = 1920;
        Screen.height = 1080;

        InitUI();

        Near(1280f / 1080f, AdapterInfo._activeScale, 0.0001f);
        Assert.Equal(2276, AdapterInfo._realScreenWidth);
        Assert.Equal(1280, AdapterInfo._realScreenHeight);
        Near(2276f / 720f, AdapterInfo._scaleWidth);
        Near(1f, AdapterInfo._scaleHeight);
        Near(new Vector3(-1920f / 1080f, -1f, 0f), AdapterInfo._bottomLeft);
        Near(new Vector3(1920f / 1080f, 1f, 0f), AdapterInfo._topRight);
    }
}

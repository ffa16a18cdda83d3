/*
 * Drives UIPageScrollview with five pages on a scroll view whose clip is 300 wide with soft edges
 * of 10, which gives pages of 280. onPage appends each reported page to _reported. Swipe presses,
 * optionally drags and releases, then runs 90 frames so the spring can settle.
 */
using System.Collections.Generic;
using UIExt;
using UnityEngine;
using Xunit;

public class PageScrollviewTests : EngineTest
{
    private UIPageScrollview _pages;
    private readonly List<int> _reported = new List<int>();

    /// <summary>A 300 wide clip with soft edges of 10 (pages of 280) and a wrap content of three.</summary>
    private UIPanel Build(int startPage = 0)
    {
        GameObject view = Child(InitUI(), "Scroll View");
        UIPanel panel = view.AddComponent<UIPanel>();
        panel.clipSoftness = new Vector2(10f, 0f);
        UIScrollView scroll = view.AddComponent<UIScrollView>();
        view.AddComponent<BoxCollider>();
        GameObject content = Child(view, "Content");
        content.AddComponent<UIWrapContent>();
        for (int i = 0; i < 3; i++) Child(content).transform.localPosition = new Vector3(5f, 7f);
        _pages = view.AddComponent<UIPageScrollview>();
        _pages.scrollview = scroll;
        _pages.pageNum = 5;
        _pages.onPage = _reported.Add;
        // A page set before Start is kept and applied at Start.
        if (startPage != 0) _pages.MoveToPage(startPage, false);
        Frames(1);
        return panel;
    }

    private void Swipe(float dx)
    {
        UICamera.Press(_pages.gameObject, new Vector2(500f, 900f));
        if (dx != 0f) UICamera.Drag(new Vector2(dx, 0f));
        UICamera.Release(_pages.gameObject);
        Frames(90);
    }

    [Fact]
    public void Swipes_move_one_page_on_release_and_a_tap_springs_back_to_the_page()
    {
        UIPanel panel = Build();
        Assert.Equal(280f, _pages.pageSize);

        // Even a 3-pixel drag turns one page: the panel moves to −280 and the clip offset to +280,
        // so the content stays in view.
        Swipe(-3f);
        Near(new Vector3(-280f, 0f, 0f), panel.transform.localPosition);
        Near(280f, panel.clipOffset.x);
        Swipe(-40f);
        Swipe(25f);
        panel.transform.localPosition = new Vector3(-600f, 0f, 0f);
        // After swipes to page 2 and back to page 1, the panel is pushed to −600, which is nearer
        // page 2 at −560. A tap still springs back to the current page 1 and reports it again.
        Swipe(0f);
        Assert.Equal(new[] { 1, 2, 1, 1 }, _reported);
        Assert.Equal(1, _pages.Page);
        Near(new Vector3(-280f, 0f, 0f), panel.transform.localPosition);

        _pages.ResetPosition();
        Transform content = panel.transform.GetChild(0);
        // ResetPosition lines up the wrap content's children 280 apart along x, keeping their y of
        // 7.
        for (int i = 0; i < 3; i++) Near(new Vector3(i * 280f, 7f, 0f), content.GetChild(i).localPosition);
    }

    [Fact]
    public void A_page_set_before_Start_jumps_there_at_Start_and_MoveToPage_without_spring_jumps()
    {
        UIPanel panel = Build(2);
        Near(new Vector3(-560f, 0f, 0f), panel.transform.localPosition);
        Near(560f, panel.clipOffset.x);
        Assert.Equal(new[] { 2 }, _reported);

        _pages.MoveToPage(1, false);
        Near(new Vector3(-280f, 0f, 0f), panel.transform.localPosition);
        Near(280f, panel.clipOffset.x);
    }

    [Theory]
    [InlineData(-1, 4)]
    [InlineData(7, 2)]
    public void Pages_outside_the_range_fold_into_it(int page, int shown)
    {
        UIPanel panel = Build();
        // The page folds into the range 0..4, so −1 becomes 4 and 7 becomes 2, but the panel moves
        // by the unfolded page: to 280 for −1 and to −1960 for 7.
        _pages.MoveToPage(page, false);
        Assert.Equal(shown, _pages.Page);
        Assert.Equal(new[] { shown }, _reported);
        Near(-page * 280f, panel.transform.localPosition.x);
    }
}

/*
 * Runs UITweenTableview on a horizontal table of 20 cells of 100 with gaps of 10. It checks the
 * offset midway and at the end, the cells shown at each point, that the finish call comes once,
 * and that cells are reused.
 */
using UIExt;
using UnityEngine;
using Xunit;

public class TableTweenTests : TableTest
{
    [Fact]
    public void UITweenTableview_scrolls_from_start_to_end_offset_refreshing_the_cells()
    {
        UITableview table = MakeTable<UITableview>(UIScrollView.Movement.Horizontal, UIWidget.Pivot.Left, 20);
        table.ReloadData();
        Frames(1);
        UITweenTableview tween = table.gameObject.AddComponent<UITweenTableview>();
        tween._tableview = table;
        tween._startOffset = 100f;
        tween._endOffset = 500f;
        tween._duration = 1f;
        int finished = 0;
        tween.onFinish = t => finished++;

        Frames(15);
        // At offset 300 the view spans 300..600, which covers cells 2 to 5, placed 110 apart.
        Near(300f, table.GetScrollviewOffset(), 0.1f);
        Assert.Equal("item2,item3,item4,item5", Shown(table));

        Frames(20);
        Assert.Equal(1, finished);
        Near(500f, table.GetScrollviewOffset());
        Assert.Equal("item4,item5,item6,item7", Shown(table));
        Assert.True(created <= 5);
    }
}

using UIExt;
using UnityEngine;
using Xunit;

public class TableGridTests : TableTest
{
    [Theory]
    [InlineData(UIScrollView.Movement.Vertical, UIWidget.Pivot.Top, 0, -1)]
    [InlineData(UIScrollView.Movement.Horizontal, UIWidget.Pivot.Left, 1, 0)]
    public void A_grid_puts_several_cells_a_line_and_shows_whole_lines(UIScrollView.Movement movement, UIWidget.Pivot pivot, int dx, int dy)
    {
        UITableGrid grid = MakeTable<UITableGrid>(movement, pivot, 20);
        grid.numRowsOrCols = 3;
        grid.ReloadData();
        Frames(1);

        Assert.Equal("item0,item1,item2,item3,item4,item5,item6,item7,item8", Shown(grid));
        Vector3 along = new Vector3(dx, dy, 0f), across = new Vector3(-dy, dx, 0f);
        Near(Vector3.zero, At(grid, 0));
        Near(along * 110f + across * 110f, At(grid, 4));
        Near(along * 220f + across * 220f, At(grid, 8));
        Assert.Equal(760f, grid.ContentSize);

        // The far edge at 330 finds cell 9, the first of its line; the whole line is shown.
        grid.SetContainerOffset(30f, false);
        grid.UpdateScroll();
        Assert.Equal("item0,item1,item2,item3,item4,item5,item6,item7,item8,item9,item10,item11", Shown(grid));

        // The near edge at 150 finds cell 5, the last of its line; the line starts at cell 3.
        grid.SetContainerOffset(150f, false);
        grid.UpdateScroll();
        Assert.Equal("item3,item4,item5,item6,item7,item8,item9,item10,item11,item12,item13,item14", Shown(grid));
    }
}

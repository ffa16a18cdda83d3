/*
 * TableTest builds a table the way a game does and records in created how many cells its data
 * source had to make; Shown and At read the visible cells and their positions. The tests built on
 * it drive UITableview through ReloadData, drags, offsets, inserts and removals, and check which
 * cells are in sight, where they sit and which offsets are reached. Sizes follow from cells of 100
 * with gaps of 10: 20 cells give 20 × 100 + 19 × 10 = 2190, and a 300 view shows three cells at
 * the start.
 */
using System.Collections.Generic;
using System.Linq;
using UIExt;
using UnityEngine;
using Xunit;

/// <summary>
/// A table view as a game builds it: a scroll view with its panel (clip 300×300) under the UI
/// root, the table's widget inside, cells of 100 with 10 between, made from a list of items and
/// reused from DequeueCell. Each cell is a label with a collider that drags the scroll view.
/// </summary>
public abstract class TableTest : EngineTest
{
    protected UIScrollView scroll;
    protected List<string> items;
    /// <summary>
    /// Counts only the cells built when DequeueCell had none to give, so a small number shows that
    /// cells are reused.
    /// </summary>
    protected int created;

    protected T MakeTable<T>(UIScrollView.Movement movement, UIWidget.Pivot pivot, int count) where T : UITableview
    {
        GameObject sv = Child(InitUI(), "Scroll");
        sv.AddComponent<UIPanel>();
        scroll = sv.AddComponent<UIScrollView>();
        scroll.movement = movement;
        scroll.contentPivot = pivot;
        GameObject go = Child(sv, "Table");
        go.AddComponent<UIWidget>();
        T table = go.AddComponent<T>();
        table.horizontalSpace = table.verticalSpace = 10f;
        items = Enumerable.Range(0, count).Select(i => "item" + i).ToList();
        // The count is read from items on every call, so tests that change items change what a
        // reload or an insert sees.
        table.numberCellsInTableview = t => (uint)items.Count;
        table.tableCellSizeForIndex = (t, i) => new Vector2(100f, 100f);
        table.tableCellAtIndex = (t, i) =>
        {
            UITableviewCell cell = t.DequeueCell();
            if (cell == null)
            {
                created++;
                GameObject c = Child(t.gameObject, "Cell");
                c.AddComponent<UILabel>();
                c.AddComponent<BoxCollider>();
                // Each cell forwards drags to the scroll view, so pressing a cell scrolls the
                // table.
                c.AddComponent<UIDragScrollView>().scrollView = scroll;
                cell = c.AddComponent<UITableviewCell>();
            }
            // The text is set on every call, whether the cell is new or reused, so a recycled cell
            // shows its new item.
            cell.GetComponent<UILabel>().text = items[(int)i];
            return cell;
        };
        return table;
    }

    /// <summary>The labels of the cells in view, in index order.</summary>
    protected static string Shown(UITableview table)
    {
        List<string> names = new List<string>();
        for (uint i = 0; i < table.InSightCellCount(); i++)
        {
            UITableviewCell cell = table.GetCellAtOrderIndex(i);
            // Cells in sight must come in order with consecutive indices.
            Assert.Equal(i == 0 ? cell.Index : table.GetCellAtOrderIndex(i - 1).Index + 1, cell.Index);
            names.Add(cell.GetComponent<UILabel>().text);
        }
        return string.Join(",", names);
    }

    protected static Vector3 At(UITableview table, uint idx)
    {
        return table.GetCellAtIndex(idx).transform.localPosition;
    }
}

public class TableViewTests : TableTest
{
    [Theory]
    [InlineData(UIScrollView.Movement.Horizontal, UIWidget.Pivot.Left, 1, 0)]
    [InlineData(UIScrollView.Movement.Vertical, UIWidget.Pivot.Top, 0, -1)]
    [InlineData(UIScrollView.Movement.Vertical, UIWidget.Pivot.Bottom, 0, 1)]
    public void ReloadData_before_Start_lays_out_only_the_cells_in_view_at_Start(UIScrollView.Movement movement, UIWidget.Pivot pivot, int dx, int dy)
    {
        UITableview table = MakeTable<UITableview>(movement, pivot, 20);
        int reloaded = 0;
        table.reloadFinishCallback = t => reloaded++;

        table.ReloadData();
        // ReloadData before Start does nothing yet: there is no callback and there are no cells
        // until the frame runs Start.
        Assert.Equal(0, reloaded);
        Assert.Equal(0, table.transform.childCount);

        Frames(1);
        Assert.Equal(1, reloaded);
        Assert.Equal("item0,item1,item2", Shown(table));
        for (uint i = 0; i < table.InSightCellCount(); i++)
        {
            // Cells step 110 along the movement: right, down or up depending on the pivot.
            Near(new Vector3(dx, dy, 0f) * 110f * i, At(table, i));
        }
        Assert.Equal(2190f, table.ContentSize);
    }

    [Fact]
    public void A_drag_and_SetContainerOffset_recycle_the_cells_that_leave_and_fill_those_that_enter()
    {
        UITableview table = MakeTable<UITableview>(UIScrollView.Movement.Horizontal, UIWidget.Pivot.Left, 20);
        List<float> scrolls = new List<float>();
        int stops = 0, springs = 0;
        table.onTableScroll = (t, d) => scrolls.Add(d);
        table.onMoveingStop = () => stops++;
        table.onSetContainerOffsetSpringFinish = () => springs++;
        table.ReloadData();
        Frames(1);
        GameObject first = table.GetCellAtIndex(0).gameObject;

        // 330 screen pixels are 220 units on this screen.
        UICamera.Press(table.GetCellAtIndex(2).gameObject, new Vector2(500f, 900f));
        // The drag is reported once, as −220. The first cell left the view and was reused for
        // item3, so only four cells were ever made.
        UICamera.Drag(new Vector2(-330f, 0f));
        Frames(1);
        Assert.Equal(new[] { -220f }, scrolls);
        Assert.Equal("item1,item2,item3,item4", Shown(table));
        Assert.Equal(4, created);
        Assert.Equal("item3", first.GetComponent<UILabel>().text);

        UICamera.Release(table.GetCellAtIndex(2).gameObject);
        Frames(20);
        Assert.Equal(1, stops);
        // Momentum after the release carries the offset on to about 439, with one stop callback.
        Near(439.14f, table.GetScrollviewOffset(), 0.01f);
        Assert.Equal("item3,item4,item5,item6", Shown(table));

        // At 1000 the view spans 1000..1300; cell 9 ends at 1090 and cell 11 starts at 1210, so
        // three cells show, and the spring reports its finish once.
        table.SetContainerOffset(1000f);
        Frames(60);
        Assert.Equal(1, springs);
        Assert.Equal("item9,item10,item11", Shown(table));
        Assert.True(created <= 6);

        // Clear destroys every cell and empties the in-sight list.
        table.Clear();
        Assert.Equal(0, table.transform.childCount);
        Assert.Equal(0u, table.InSightCellCount());
    }

    [Fact]
    public void InsertCellAtIndex_and_RemoveCellAtIndex_shift_the_shown_cells_when_the_data_source_agrees()
    {
        UITableview table = MakeTable<UITableview>(UIScrollView.Movement.Vertical, UIWidget.Pivot.Top, 10);
        table.ReloadData();
        Frames(1);

        // Nothing changes, first without the will-insert and will-remove delegates and then with
        // delegates that refuse.
        table.InsertCellAtIndex(1, false);
        table.RemoveCellAtIndex(1, true);
        bool agree = false;
        table.tableCellWillInsert = (t, idx, n) => { if (agree) items.InsertRange((int)idx, Enumerable.Repeat("new", (int)n)); return agree; };
        table.tableCellWillRemove = (t, idx) => { if (agree) items.RemoveAt((int)idx); return agree; };
        table.InsertCellAtIndex(1, false);
        table.RemoveCellAtIndex(1, true);
        Assert.Equal("item0,item1,item2", Shown(table));

        agree = true;
        table.InsertCellAtIndex(1, false);
        Assert.Equal("item0,new,item1,item2", Shown(table));
        // The inserted cell pushes item1 down one step, to −220 at index 2.
        Near(new Vector3(0f, -220f, 0f), At(table, 2));

        // Removing index 1 with the delegate's agreement takes out the new item, so items is back
        // to ten.
        table.RemoveCellAtIndex(1, true, false);
        Assert.Equal("item0,item1,item2,item3", Shown(table));
        Near(new Vector3(0f, -110f, 0f), At(table, 1));
        Assert.Equal(10, items.Count);

        table.InsertCellAtIndex(1, false, 2);
        Assert.Equal("item0,new,new,item1,item2,item3", Shown(table));
        // Index 99 is past the twelve items, and List.InsertRange throws beyond Count; the new
        // item still ends up as the last cell, index 12.
        table.InsertCellAtIndex(99, false);
        Assert.Equal("new", table.GetCellAtIndex(12).GetComponent<UILabel>().text);

        // A cell dropped at index 1 gives its slot to a new cell; the shown cells after it move on.
        table = MakeTable<UITableview>(UIScrollView.Movement.Vertical, UIWidget.Pivot.Top, 10);
        table.ReloadData();
        Frames(1);
        UITableviewCell dropped = Child(table.gameObject, "Dropped").AddComponent<UITableviewCell>();
        dropped.gameObject.AddComponent<UILabel>();
        dropped.Index = 1;
        items.Insert(1, "drop");
        // The dropped cell takes slot 1, and the cells shown after it move to the next indices.
        table.InsertCell(dropped);
        Assert.Equal("item0,drop,item1,item2", Shown(table));
    }

    [Fact]
    public void MoveCellInView_MoveCellToCebter_and_MoveOffset_set_the_offset()
    {
        UITableview table = MakeTable<UITableview>(UIScrollView.Movement.Vertical, UIWidget.Pivot.Top, 10);
        table.ReloadData();
        Frames(1);

        // Cell 5 spans 550..650, and with its gap it reaches 660, so bringing it into view needs
        // 660 − 300 = 360. Cell 4 is already in view, so nothing moves. Cell 1 lies above the
        // view, so the offset goes to its start, 110. Cell 9 and index 10, past the last cell,
        // both stop at the maximum offset of 1090 − 300 = 790.
        table.MoveCellInView(5, false);
        Near(360f, table.GetScrollviewOffset());
        Assert.Equal("item3,item4,item5", Shown(table));
        table.MoveCellInView(4, false);
        Near(360f, table.GetScrollviewOffset());
        table.MoveCellInView(1, false);
        Near(110f, table.GetScrollviewOffset());
        table.MoveCellInView(9, false);
        Near(790f, table.GetScrollviewOffset());
        table.MoveCellInView(10, false);
        Near(790f, table.GetScrollviewOffset());
        table.MoveCellInView(0, false);
        Near(0f, table.GetScrollviewOffset());

        // Centring uses the cell plus half its gap: 550 + 55 − 150 = 455. Cell 9 would need 990 +
        // 55 − 150 = 895, so it is held at 790.
        table.MoveCellToCebter(5);
        Near(455f, table.GetScrollviewOffset());
        Assert.Equal("item4,item5,item6", Shown(table));
        table.MoveCellToCebter(9);
        Near(790f, table.GetScrollviewOffset());

        // MoveOffset is relative to the current offset: −1000 from 455 clamps at 0; −100 with the
        // second argument true goes below 0 to −100; 2000 clamps at 790; and −90 animated reaches
        // 700.
        table.MoveOffset(-1000f, false, false);
        Near(0f, table.GetScrollviewOffset());
        Assert.Equal("item0,item1,item2", Shown(table));
        table.MoveOffset(-100f, true, false);
        Near(-100f, table.GetScrollviewOffset());
        table.MoveOffset(2000f, false, false);
        Near(790f, table.GetScrollviewOffset());
        table.MoveOffset(-90f, false);
        Frames(60);
        Near(700f, table.GetScrollviewOffset());
    }

    [Fact]
    public void MoveCellToCebter_centres_along_the_width_of_a_horizontal_list()
    {
        UITableview table = MakeTable<UITableview>(UIScrollView.Movement.Horizontal, UIWidget.Pivot.Left, 10);
        scroll.panel.baseClipRegion = new Vector4(0f, 0f, 500f, 300f);
        table.ReloadData();
        Frames(1);

        // With a 500-wide clip, centring cell 5 gives 605 − 250 = 355.
        table.MoveCellToCebter(5);
        Near(355f, table.GetScrollviewOffset());
    }

    [Theory]
    [InlineData(-225f, 110f)]
    [InlineData(-300f, 220f)]
    public void AlignedOnStopMoving_snaps_to_the_nearer_edge_of_the_leading_cell(float dragPixels, float aligned)
    {
        UITableview table = MakeTable<UITableview>(UIScrollView.Movement.Horizontal, UIWidget.Pivot.Left, 20);
        table.alignedOnStopMoving = true;
        table.ReloadData();
        Frames(1);

        // Drags of 225 and 300 pixels are 150 and 200 units. 150 lies in cell 1 and is nearer its
        // start at 110 than cell 2's start at 220, while 200 is nearer 220.
        GameObject cell = table.GetCellAtIndex(2).gameObject;
        UICamera.Press(cell, Vector2.zero);
        UICamera.Drag(new Vector2(dragPixels, 0f));
        Frames(1);
        UICamera.Drag(new Vector2(-0.75f, 0f));
        UICamera.Release(cell);
        Frames(60);

        Near(aligned, table.GetScrollviewOffset());
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Content_shorter_than_the_view_pads_to_it_and_drags_only_with_dragTable(bool dragTable)
    {
        UITableview table = MakeTable<UITableview>(UIScrollView.Movement.Vertical, UIWidget.Pivot.Bottom, 2);
        table.dragTable = dragTable;
        table.ReloadData();
        Frames(1);

        // Two cells need 210, so the content is padded to the 300 view and the maximum offset is
        // 0.
        Assert.Equal(300f, table.ContentSize);
        Assert.Equal(300, table.GetComponent<UIWidget>().height);
        Near(0f, table.MaxOffset());
        Assert.Equal(dragTable, table.GetCellAtIndex(0).GetComponent<UIDragScrollView>().enabled);
        Assert.Equal(dragTable, table.EnabledDrag);

        UICamera.Press(table.GetCellAtIndex(1).gameObject, Vector2.zero);
        UICamera.Drag(new Vector2(0f, -30f));
        UICamera.Release(null);
        // The 30-pixel drag is 20 units. It moves the view only when dragTable turns on cell
        // dragging, and in that case the table itself also gets an enabled collider and a drag
        // script aimed at the same scroll view.
        Near(dragTable ? 20f : 0f, table.GetScrollviewOffset());
        if (dragTable)
        {
            BoxCollider box = table.GetComponent<BoxCollider>();
            Assert.True(box.enabled);
            Assert.Same(scroll, table.GetComponent<UIDragScrollView>().scrollView);
        }
    }

    [Theory]
    [InlineData(UIScrollView.Movement.Vertical)]
    [InlineData(UIScrollView.Movement.Horizontal)]
    public void The_scroll_bar_thumb_follows_the_view_share_but_never_under_40(UIScrollView.Movement movement)
    {
        UITableview table = MakeTable<UITableview>(movement, UIWidget.Pivot.TopLeft, 5);
        GameObject bar = Child(scroll.gameObject, "Bar");
        UIProgressBar progress = bar.AddComponent<UIProgressBar>();
        progress.backgroundWidget = bar.AddComponent<UIWidget>();
        progress.backgroundWidget.width = progress.backgroundWidget.height = 270;
        progress.thumb = Child(bar, "Thumb").transform;
        UIWidget thumb = progress.thumb.gameObject.AddComponent<UIWidget>();
        if (movement == UIScrollView.Movement.Vertical) scroll.verticalScrollBar = progress;
        else scroll.horizontalScrollBar = progress;
        table.ReloadData();
        Frames(1);
        // Five cells make 540 of content for a 300 view, and the 270 bar gives a thumb of 270 ×
        // 300 / 540 = 150.
        Assert.Equal(150, movement == UIScrollView.Movement.Vertical ? thumb.height : thumb.width);

        items.AddRange(Enumerable.Range(5, 95).Select(i => "item" + i));
        table.ReloadData();
        // A hundred cells make 10990, which would give a thumb of about 7, but the thumb stops at
        // 40; the reload updates it without a frame.
        Assert.Equal(40, movement == UIScrollView.Movement.Vertical ? thumb.height : thumb.width);
    }

    [Theory]
    [InlineData(-50f, 0u)]
    [InlineData(150f, 1u)]
    [InlineData(2190f, 19u)]
    [InlineData(2200f, uint.MaxValue)]
    public void GetIndexByOffset_maps_before_the_first_cell_to_0_and_past_the_last_to_InvalidIndex(float offset, uint index)
    {
        UITableview table = MakeTable<UITableview>(UIScrollView.Movement.Horizontal, UIWidget.Pivot.Left, 20);
        table.ReloadData();
        Frames(1);

        // Cells start at multiples of 110. −50 lies before cell 0 and maps to 0, 150 lies in cell
        // 1, 2190 is the end of cell 19, and 2200 is past the content and gives uint.MaxValue.
        Assert.Equal(index, table.GetIndexByOffset(offset));
    }
}

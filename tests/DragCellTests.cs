using System.Collections.Generic;
using UIExt;
using UnityEngine;
using Xunit;

public class DragCellTests : EngineTest
{
    private GameObject _ui, _layer;
    private readonly List<string> _log = new List<string>();

    /// <summary>
    /// Unity's overloaded null check means a destroyed object also reads as "null" here.
    /// </summary>
    private static string Name(Object o) { return o == null ? "null" : o.name; }

    private static GameObject Cell(GameObject parent, string name)
    {
        GameObject go = Child(parent, name);
        go.AddComponent<UIWidget>();
        go.AddComponent<BoxCollider>();
        go.AddComponent<UIDragCell>();
        return go;
    }

    /// <summary>
    /// Each container gets one cell at local (40, 30) and uses the shared layer as its drag parent.
    /// Only containers with equal filter values can receive each other's cells.
    /// </summary>
    private UICommonDragContainer Container(string name, int filter)
    {
        UICommonDragContainer c = Child(_ui, name).AddComponent<UICommonDragContainer>();
        c.filter = filter;
        c.parentOnDrag = _layer.transform;
        Cell(c.gameObject, "cell" + name).transform.localPosition = new Vector3(40f, 30f);
        return c;
    }

    private UICommonDragContainer Containers()
    {
        _ui = InitUI();
        _layer = Child(_ui, "Layer");
        // A and B share filter 0 and C uses filter 1. Only A logs drag starts.
        UICommonDragContainer a = Container("A", 0);
        Container("B", 0);
        Container("C", 1);
        a.onDragCellStarted = (c, d) => { _log.Add("start " + d.name); return true; };
        Frames(1);
        return a;
    }

    /// <summary>Presses the cell, holds it past the delay (or not) and drags it once.</summary>
    private static void Lift(GameObject cell, int frames = 8, float x = 800f)
    {
        // Eight frames at 1/30 s is about 0.27 s of hold. The small 10 px drag is what triggers
        // the lift.
        UICamera.Press(cell, new Vector2(x, 960f));
        Frames(frames);
        UICamera.Drag(new Vector2(10f, 0f));
    }

    [Fact]
    public void A_held_press_then_drag_lifts_the_cell_moves_it_and_drops_it_on_another_container()
    {
        UICommonDragContainer a = Containers();
        a.onDragCellEnded = p => { _log.Add("end " + Name(p.otherCaintainer) + " " + Name(p.otherCell)); return true; };
        GameObject cell = GameObject.Find("cellA");

        // The lifting drag does not move the cell: it keeps (40, 30) on the layer and has its
        // collider off, so raycasts can see what lies beneath it.
        Lift(cell);
        Assert.False(cell.GetComponent<BoxCollider>().enabled);
        Assert.Same(_layer.transform, cell.transform.parent);
        Near(new Vector3(40f, 30f, 0f), cell.transform.localPosition);
        // A (30, −15) drag moves the cell by (20, −10), two thirds of the pointer movement.
        UICamera.Drag(new Vector2(30f, -15f));
        Near(new Vector3(60f, 20f, 0f), cell.transform.localPosition);

        UICamera.Release(GameObject.Find("cellB"));
        Frames(1);
        Assert.Equal(new[] { "start cellA", "end B cellB" }, _log);
        // Because the ended callback returned true, the cell survives with its collider back on.
        Assert.True(cell.GetComponent<BoxCollider>().enabled);
        Assert.NotNull(GameObject.Find("cellA"));
    }

    [Fact]
    public void A_quick_drag_or_a_refused_cell_does_not_lift()
    {
        UICommonDragContainer a = Containers();
        GameObject cell = GameObject.Find("cellA");
        // A press and release with no drag never lifts, and a one-frame hold before the drag is
        // too short.
        UICamera.Press(cell, new Vector2(800f, 960f));
        Frames(8);
        UICamera.Release(cell);
        Lift(cell, 1);
        UICamera.Release(GameObject.Find("cellB"));
        // Refusing in onDragCellAvailable blocks the lift even after a full hold, so nothing is
        // logged.
        a.onDragCellAvailable = (c, d) => false;
        Lift(cell);
        UICamera.Release(GameObject.Find("cellB"));

        Assert.Empty(_log);
        Assert.Same(a.transform, cell.transform.parent);
        Assert.True(cell.GetComponent<BoxCollider>().enabled);
    }

    /// <summary>
    /// A cell dropped on a container with another filter, or on nothing, is reported as null null.
    /// The ended callback's answer decides whether the cell survives; with no callback (−1) it is
    /// destroyed and no end is logged.
    /// </summary>
    [Theory]
    [InlineData("cellC", 1)]
    [InlineData(null, 0)]
    [InlineData("cellB", -1)]
    public void Other_filters_or_nothing_report_null_and_an_unclaimed_cell_is_destroyed(string over, int answer)
    {
        UICommonDragContainer a = Containers();
        if (answer >= 0) a.onDragCellEnded = p => { _log.Add(Name(p.otherCaintainer) + " " + Name(p.otherCell)); return answer == 1; };

        Lift(GameObject.Find("cellA"));
        UICamera.Release(over == null ? null : GameObject.Find(over));
        Frames(1);

        Assert.Equal(answer >= 0 ? new[] { "start cellA", "null null" } : new[] { "start cellA" }, _log);
        Assert.Equal(answer == 1, GameObject.Find("cellA") != null);
    }

    /// <summary>
    /// The table asks for this count on every reload, so decrementing it in tableCellWillRemove
    /// shrinks the table.
    /// </summary>
    private int _count = 3;

    /// <summary>A horizontal table of three 100 wide cells in a 300 wide view.</summary>
    private UITableview Table(bool clone)
    {
        _ui = InitUI();
        _layer = Child(_ui, "Layer");
        GameObject view = Child(_ui, "View");
        // The clip region is 300 wide centred at x 100, so the three 100-wide cells fill the view.
        view.AddComponent<UIPanel>().baseClipRegion = new Vector4(100f, 0f, 300f, 100f);
        GameObject tableGo = Child(view, "Table");
        tableGo.AddComponent<UIWidget>();
        UITableview table = tableGo.AddComponent<UITableview>();
        table.scrollview = view.AddComponent<UIScrollView>();
        table.parentOnDrag = _layer.transform;
        table.numberCellsInTableview = t => (uint)_count;
        table.tableCellSizeForIndex = (t, i) => new Vector2(100f, 100f);
        table.tableCellAtIndex = (t, i) =>
        {
            GameObject go = Cell(table.gameObject, "cell" + i);
            go.GetComponent<UIDragCell>().cloneOnDrag = clone;
            return go.AddComponent<UITableviewCell>();
        };
        table.onDragCellEnded = p => { _log.Add(Name(p.otherCaintainer) + " " + Name(p.otherCell)); return true; };
        table.ReloadData();
        Frames(1);
        return table;
    }

    [Fact]
    public void A_table_view_gives_up_the_lifted_cell_and_finds_the_cell_under_a_drop_on_no_collider()
    {
        UITableview table = Table(false);
        table.tableCellWillRemove = (t, i) => { _log.Add("remove " + i); _count--; return true; };
        GameObject cell = GameObject.Find("cell1");

        // Lifting cell1 removes it from the table: two cells remain in sight and cell2 takes index
        // 1.
        Lift(cell);
        Assert.Same(_layer.transform, cell.transform.parent);
        Assert.Equal(2u, table.InSightCellCount());
        Assert.Equal(1u, GameObject.Find("cell2").GetComponent<UITableviewCell>().Index);
        // −150 of drag is −100 in local units, one cell width left. Released over nothing, the
        // table finds cell0 under the drop point itself.
        UICamera.Drag(new Vector2(-150f, 0f));
        UICamera.Release(null);

        Assert.Equal(new[] { "remove 1", "Table cell0" }, _log);
    }

    /// <summary>
    /// With cloneOnDrag, returning null from onDragItemCreated makes the default clone, while
    /// returning the cell drags the original.
    /// </summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Clone_on_drag_makes_the_default_clone_or_drags_the_cell_the_container_returns(bool returnCell)
    {
        UITableview table = Table(true);
        table.onDragItemCreated = (c, d) => returnCell ? d.gameObject : null;
        GameObject cell = GameObject.Find("cell1");

        Lift(cell);
        Transform dragged = _layer.transform.GetChild(0);
        Assert.Equal(1, _layer.transform.childCount);
        Assert.Equal(returnCell, dragged.gameObject == cell);
        Assert.False(dragged.GetComponent<BoxCollider>().enabled);
        // The default clone leaves the original in the table with its collider on, and the clone
        // becomes the touch's pressed object.
        if (!returnCell)
        {
            Assert.Same(table.transform, cell.transform.parent);
            Assert.True(cell.GetComponent<BoxCollider>().enabled);
            Near(new Vector3(0.28125f, 0f, 0f), dragged.position);
            Assert.Same(dragged.gameObject, UICamera.currentTouch.pressed);
        }
        UICamera.Drag(new Vector2(45f, 0f));
        UICamera.Release(null);
        // The drop is reported against cell1 when the original was dragged and against cell2 when
        // a clone was.
        Assert.Equal(new[] { "Table cell" + (returnCell ? "1" : "2") }, _log);
    }
}

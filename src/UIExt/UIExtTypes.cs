/*
 * Shared enums and delegate types for the UIExt controls: screen placement modes, layout
 * directions, easing curves and table fill order, plus the callback shapes for tweens, drag
 * containers, scroll views, table views and page views. Only types are declared here, with no
 * state or logic.
 */
using UnityEngine;

namespace UIExt
{
    public enum AdapterMode
    {
        None,
        LeftTop,
        RightTop,
        LeftBottom,
        RightBottom,
        Center,
        CenterLeft,
        CenterRight,
        CenterTop,
        CenterBottom,
        Left,
        Right
    }

    public enum LayoutOption
    {
        TopDown,
        DownTop,
        LeftRight,
        RightLeft,
        HorizontalCenter,
        VerticalCenter
    }

    public enum TweenType
    {
        None,
        EaseIn,
        EaseOut,
        EaseInOut,
        EaseExponentialIn,
        EaseExponentialOut,
        EaseExponentialInOut,
        EaseSineIn,
        EaseSineOut,
        EaseSineInOut,
        EaseElasticIn,
        EaseElasticOut,
        EaseElasticInOut,
        EaseBounceIn,
        EaseBounceOut,
        EaseBounceInOut,
        EaseBackIn,
        EaseBackOut,
        EaseBackInOut
    }

    public enum TableViewVerticalFillOrder
    {
        TableViewFillTopDown,
        TableViewFillBottomUp
    }

    /// <summary>
    /// Takes the tween as its argument, so a single handler can tell which tween called it.
    /// </summary>
    public delegate void CallFuncTween(UITweenBase tween);

    /// <summary>
    /// Most drag-cell callbacks return bool, but OnDragItemCreated returns a GameObject made for
    /// the given container and cell.
    /// </summary>
    public delegate bool OnDragCellAvailable(UIDragContainer container, UIDragCell cell);
    public delegate bool OnDragCellStarted(UIDragContainer container, UIDragCell cell);
    public delegate bool OnDragCellEnded(DragCellEndParam param);
    public delegate GameObject OnDragItemCreated(UIDragContainer container, UIDragCell cell);

    public delegate void OnSetContainerOffsetSpringFinish();
    public delegate void OnDragStart();
    public delegate void OnMoveingStop();
    /// <summary>
    /// The table view example supplies three of these: a count from its item array, a fixed 300×80
    /// size for every index, and a cell from DequeueCell or newly built when that returns null.
    /// </summary>
    public delegate Vector2 TableCellSizeForIndex(UITableview table, uint idx);
    public delegate UITableviewCell TableCellAtIndex(UITableview table, uint idx);
    public delegate uint NumberCellsInTableview(UITableview table);
    public delegate void UpdateCell(UITableview table, UITableviewCell cell);
    public delegate bool TableCellWillInsert(UITableview table, uint idx, uint count);
    public delegate bool TableCellWillRemove(UITableview table, uint idx);
    public delegate void ReloadFinishCallback(UITableview table);
    public delegate void OnTableScroll(UITableview table, float delta);

    public delegate void OnPageviewPage(int page);
}

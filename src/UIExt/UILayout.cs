/*
 * Places the active children of a transform along evenly spaced lines, horizontalSpace apart on
 * the x axis and verticalSpace apart on the y axis. UILayoutChildren puts all active children in
 * one row or column, either running from the origin in one direction or centred on it.
 * UILayoutByRowColLimit cuts them into consecutive groups of rowOrColLimitNum and lays out each
 * group with the same helpers, offsetting group after group. Layout runs from Start and again from
 * SetLayoutOption after Start; activeCount reports how many children were placed, and only x and y
 * of each local position are written.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UIExt
{
/// <summary>
/// Groups follow child order: with a limit of 3, active children 0 to 2 form the first group and 3
/// to 5 the second.
/// </summary>
public class UILayoutByRowColLimit : UILayoutChildren
{

    /// <summary>
    /// Zero or less turns grouping off and uses the single-line layout.
    /// </summary>
    public int rowOrColLimitNum;

    public override void Layout()
    {
        if (rowOrColLimitNum <= 0)
        {
            base.Layout();
            return;
        }

        // Raw child count, active or not; narrowed to the active children below.
        var childCount = transform.childCount;
        if (childCount > 0)
        {
            var list = new List<Transform>();
            for (int i = 0; i < childCount; i++)
            {
                var child = transform.GetChild(i);
                // activeSelf checks only the child's own flag, not its parents'; inactive children
                // are neither placed nor counted.
                if (child.gameObject.activeSelf)
                {
                    list.Add(child);
                }
            }
            // Recorded here, so it also holds when the single-line fallback below takes over.
            _activeCount = list.Count;
            childCount = _activeCount;
            if (childCount == 0)
            {
                return;
            }

            // All children fit in one line, so the base layout handles them; it gathers the active
            // children again itself.
            if (childCount <= rowOrColLimitNum) // 单行或单列
            {
                base.Layout();
                return;
            }

            // 梯形
            var newList = new List<Transform>();
            // The four directional cases differ only in the helper called and in the axis along
            // which each group is offset.
            switch (layoutOption)
            {
                case LayoutOption.TopDown:
                    {
                        // Each group becomes a column running down from y 0, the first column at x
                        // 0.
                        var localX = 0f;
                        // The group count is the child count divided by the limit, rounded up;
                        // with 7 children and a limit of 3 that makes 3 groups, the last holding one.
                        var groupCount = (int)Mathf.Ceil(childCount / (float)rowOrColLimitNum);
                        for (var i = 0; i < groupCount; i++)
                        {
                            newList.Clear();
                            for (var j = 0; j < rowOrColLimitNum; j++)
                            {
                                var idx = i * rowOrColLimitNum + j;
                                if (idx >= childCount)
                                {
                                    break;
                                }
                                newList.Add(list[idx]);
                            }
                            // Columns step right: 7 children with limit 3 and spacing 100 give
                            // columns at x 0, 100 and 200.
                            localX = horizontalSpace * i;
                            LayoutTopDown(newList, localX);
                        }
                    }
                    break;
                // Like TopDown, but each column runs up from y 0.
                case LayoutOption.DownTop:
                    {
                        var localX = 0f;
                        var groupCount = (int)Mathf.Ceil(childCount / (float)rowOrColLimitNum);
                        for (var i = 0; i < groupCount; i++)
                        {
                            newList.Clear();
                            for (var j = 0; j < rowOrColLimitNum; j++)
                            {
                                var idx = i * rowOrColLimitNum + j;
                                if (idx >= childCount)
                                {
                                    break;
                                }
                                newList.Add(list[idx]);
                            }
                            localX = horizontalSpace * i;
                            LayoutDownTop(newList, localX);
                        }
                    }
                    break;
                // Each group becomes a row running right from x 0; rows step to higher y by
                // verticalSpace.
                case LayoutOption.LeftRight:
                    {
                        var localY = 0f;
                        var groupCount = (int)Mathf.Ceil(childCount / (float)rowOrColLimitNum);
                        for (var i = 0; i < groupCount; i++)
                        {
                            newList.Clear();
                            for (var j = 0; j < rowOrColLimitNum; j++)
                            {
                                var idx = i * rowOrColLimitNum + j;
                                if (idx >= childCount)
                                {
                                    break;
                                }
                                newList.Add(list[idx]);
                            }
                            localY = verticalSpace * i;
                            LayoutLeftRight(newList, localY);
                        }
                    }
                    break;
                // Rows run toward negative x from x 0 and step to higher y as in LeftRight.
                case LayoutOption.RightLeft:
                    {
                        var localY = 0f;
                        var groupCount = (int)Mathf.Ceil(childCount / (float)rowOrColLimitNum);
                        for (var i = 0; i < groupCount; i++)
                        {
                            newList.Clear();
                            for (var j = 0; j < rowOrColLimitNum; j++)
                            {
                                var idx = i * rowOrColLimitNum + j;
                                if (idx >= childCount)
                                {
                                    break;
                                }
                                newList.Add(list[idx]);
                            }
                            localY = verticalSpace * i;
                            LayoutRightLeft(newList, localY);
                        }
                    }
                    break;
                // Each group is a row centred on x 0, and the stack of rows is centred on y 0 with
                // the first row on top.
                case LayoutOption.HorizontalCenter:
                    {
                        var localY = 0f;
                        var groupCount = (int)Mathf.Ceil(childCount / (float)rowOrColLimitNum);
                        var singleNumCount = groupCount % 2;
                        var centerIndex = groupCount / 2;
                        // An even group count puts the centre between two rows: 2 rows with
                        // spacing 100 sit at 50 and -50.
                        if (singleNumCount == 0)
                        {
                            centerIndex--;
                            var halfSpace = verticalSpace * 0.5f;
                            localY = centerIndex * verticalSpace + halfSpace;
                        }
                        else
                        {
                            localY = centerIndex * verticalSpace;
                        }
                        for (var i = 0; i < groupCount; i++)
                        {
                            newList.Clear();

                            for (var j = 0; j < rowOrColLimitNum; j++)
                            {
                                var idx = i * rowOrColLimitNum + j;
                                if (idx >= childCount)
                                {
                                    break;
                                }
                                newList.Add(list[idx]);
                            }
                            // Rows step down by verticalSpace: with spacing 100 and a start of 100,
                            // they fall at 100, 0 and -100.
                            LayoutHorizontalCenter(newList, localY - verticalSpace * i);
                        }
                    }
                    break;
                // Each group is a column centred on y 0, and the set of columns is centred on x 0
                // with the first leftmost; 4 columns with spacing 100 sit at -150, -50, 50 and
                // 150.
                case LayoutOption.VerticalCenter:
                    {
                        var localX = 0f;
                        var groupCount = (int)Mathf.Ceil(childCount / (float)rowOrColLimitNum);
                        var singleNumCount = groupCount % 2;
                        var centerIndex = groupCount / 2;
                        if (singleNumCount == 0)
                        {
                            centerIndex--;
                            var halfSpace = horizontalSpace * 0.5f;
                            localX = -(centerIndex * horizontalSpace + halfSpace);
                        }
                        else
                        {
                            localX = -(centerIndex * horizontalSpace);
                        }
                        for (var i = 0; i < groupCount; i++)
                        {
                            newList.Clear();
                            for (var j = 0; j < rowOrColLimitNum; j++)
                            {
                                var idx = i * rowOrColLimitNum + j;
                                if (idx >= childCount)
                                {
                                    break;
                                }
                                newList.Add(list[idx]);
                            }
                            // Each column moves right by horizontalSpace from the leftmost start.
                            LayoutVerticalCenter(newList, localX + horizontalSpace * i);
                        }
                    }
                    break;
            }
        }
        else
        {
            // No children at all, so zero were placed.
            activeCount = 0;
        }
    }

}

/// <summary>
/// Lays out all active children as a single line according to layoutOption; subclasses override
/// Layout to change how children are grouped.
/// </summary>
public class UILayoutChildren : MonoBehaviour
{
    public LayoutOption layoutOption = LayoutOption.HorizontalCenter;
    public float horizontalSpace = 100f;
    public float verticalSpace = 100f;
    public bool manual;

    protected int _activeCount;

    private bool _start;
    /// <summary>
    /// Option requested before Start, held until Start applies it; null means none was requested.
    /// </summary>
    private LayoutOption? layoutOptionStart;

    public int activeCount
    {
        get { return _activeCount; }
        set { _activeCount = value; }
    }

    /// <summary>
    /// Before Start the option is only stored and Start's own layout applies it; afterwards it is
    /// applied and laid out at once.
    /// </summary>
    public void SetLayoutOption(LayoutOption layoutOpt)
    {
        if (_start)
        {
            layoutOption = layoutOpt;
            Layout();
        }
        else
        {
            layoutOptionStart = layoutOpt;
        }
    }

    /// <summary>
    /// Collects active children in hierarchy order and hands them to the helper for layoutOption,
    /// so that order decides where each child lands.
    /// </summary>
    public virtual void Layout()
    {
        var childCount = transform.childCount;
        if (childCount > 0)
        {
            var list = new List<Transform>();
            for (int i = 0; i < childCount; i++)
            {
                var child = transform.GetChild(i);
                if (child.gameObject.activeSelf)
                {
                    list.Add(child);
                }
            }
            _activeCount = list.Count;
            // With no active children, positions are left untouched.
            if (_activeCount == 0)
            {
                return;
            }

            switch (layoutOption)
            {
                case LayoutOption.TopDown:
                    LayoutTopDown(list);
                    break;
                case LayoutOption.DownTop:
                    LayoutDownTop(list);
                    break;
                case LayoutOption.LeftRight:
                    LayoutLeftRight(list);
                    break;
                case LayoutOption.RightLeft:
                    LayoutRightLeft(list);
                    break;
                case LayoutOption.HorizontalCenter:
                    LayoutHorizontalCenter(list);
                    break;
                case LayoutOption.VerticalCenter:
                    LayoutVerticalCenter(list);
                    break;
            }
        }
        else
        {
            _activeCount = 0;
        }
    }

    void Start()
    {
        // Set first, so later SetLayoutOption calls lay out immediately.
        _start = true;
        // An option asked for before Start, TopDown included, replaces the inspector setting.
        if(this.layoutOptionStart!=null)
        {
            this.layoutOption = layoutOptionStart.Value;
        }
        Layout();
    }

    /// <summary>
    /// Centres the children on x 0 at height localY: 3 children with spacing 100 land at -100, 0
    /// and 100, and 4 children start at -(1*100 + 50) = -150.
    /// </summary>
    protected void LayoutHorizontalCenter(List<Transform> tfs, float localY=0f)
    {
        var count = tfs.Count;
        if (count > 0)
        {
            var singleNumCount = count % 2;
            var centerIndex = count / 2;
            float localX = 0;
            if (singleNumCount == 0)
            {
                centerIndex--;
                var halfSpace = 0.5f * this.horizontalSpace;
                localX = -(centerIndex * horizontalSpace + halfSpace);
            }
            else
            {
                localX = -(centerIndex * horizontalSpace);
            }
            for (int i = 0; i < count; i++)
            {
                var tf = tfs[i];
                var localPos = tf.localPosition;
                localPos.y = localY;
                localPos.x = localX + horizontalSpace * i;
                tf.localPosition = localPos;
            }
        }
    }

    /// <summary>
    /// Centres the children on y 0 at x localX with the first child highest: 3 children with
    /// spacing 100 sit at 100, 0 and -100, and 2 at 50 and -50.
    /// </summary>
    protected void LayoutVerticalCenter(List<Transform> tfs, float localX=0f)
    {
        var count = tfs.Count;
        if (count > 0)
        {
            var singleNumCount = count % 2;
            var centerIndex = count / 2;
            float localY = 0;
            if (singleNumCount == 0)
            {
                centerIndex--;
                var halfSpace = 0.5f * this.verticalSpace;
                localY = centerIndex * verticalSpace + halfSpace;
            }
            else
            {
                localY = centerIndex * verticalSpace;
            }
            for (int i = 0; i < count; i++)
            {
                var tf = tfs[i];
                var localPos = tf.localPosition;
                localPos.x = localX;
                localPos.y = localY - verticalSpace * i;
                tf.localPosition = localPos;
            }
        }
    }

    /// <summary>
    /// First child at y 0, each next one verticalSpace lower, all at x localX.
    /// </summary>
    protected void LayoutTopDown(List<Transform> tfs, float localX=0f)
    {
        var count = tfs.Count;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                var tf = tfs[i];
                var localPos = tf.localPosition;
                localPos.x = localX;
                localPos.y = -verticalSpace * i;
                tf.localPosition = localPos;
            }
        }
    }

    /// <summary>
    /// First child at y 0, each next one verticalSpace higher, all at x localX.
    /// </summary>
    protected void LayoutDownTop(List<Transform> tfs, float localX=0f)
    {
        var count = tfs.Count;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                var tf = tfs[i];
                var localPos = tf.localPosition;
                localPos.x = localX;
                localPos.y = verticalSpace * i;
                tf.localPosition = localPos;
            }
        }
    }

    /// <summary>
    /// First child at x 0, each next one horizontalSpace to the right, all at y localY.
    /// </summary>
    protected void LayoutLeftRight(List<Transform> tfs, float localY=0f)
    {
        var count = tfs.Count;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                var tf = tfs[i];
                var localPos = tf.localPosition;
                localPos.y = localY;
                localPos.x = horizontalSpace * i;
                tf.localPosition = localPos;
            }
        }
    }

    /// <summary>
    /// First child at x 0, each next one horizontalSpace toward negative x, all at y localY.
    /// </summary>
    protected void LayoutRightLeft(List<Transform> tfs, float localY=0f)
    {
        var count = tfs.Count;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                var tf = tfs[i];
                var localPos = tf.localPosition;
                localPos.y = localY;
                localPos.x = -horizontalSpace * i;
                tf.localPosition = localPos;
            }
        }
    }
}
}

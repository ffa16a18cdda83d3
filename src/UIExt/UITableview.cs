/*
 * Implements a recycling list view on top of a scroll view. Only cells whose ranges meet the
 * visible window exist as active GameObjects, and cells that scroll out go to a pool for reuse.
 * The data source is a set of delegates: numberCellsInTableview gives the count,
 * tableCellSizeForIndex gives each size, and tableCellAtIndex returns a cell for an index.
 * UpdateCellsPosition turns the sizes into a prefix-sum table, UpdateContentSize sizes the backing
 * widget from it, and UpdateScroll searches that table to recycle and create cells for the current
 * offset. Start hooks the scroll view's callbacks and records the panel's starting position, which
 * every offset is measured from, so a ReloadData called earlier waits for Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace UIExt
{
    /// <summary>
    /// Offsets along the scroll axis are measured from the start of the content and grow into it.
    /// Cell i covers cellsPosition[i] up to cellsPosition[i + 1], which includes the spacing after
    /// it.
    /// </summary>
    public class UITableview : UIDragContainer
    {
        public OnSetContainerOffsetSpringFinish onSetContainerOffsetSpringFinish;
        public OnDragStart onDragStart;
        public OnMoveingStop onMoveingStop;
        /// <summary>
        /// Only x is read for horizontal tables and only y for vertical ones.
        /// </summary>
        public TableCellSizeForIndex tableCellSizeForIndex;
        /// <summary>
        /// Must return a non-null cell, which it can take from DequeueCell or DequeueCellByTag. The
        /// table then sets its Index, activates it and positions it.
        /// </summary>
        public TableCellAtIndex tableCellAtIndex;
        /// <summary>
        /// Called each time rather than cached. GetIndexByOffset and UpdateContentSize index
        /// cellsPosition with its result, so it has to agree with the count used by the last
        /// UpdateCellsPosition.
        /// </summary>
        public NumberCellsInTableview numberCellsInTableview;
        /// <summary>
        /// When set, a visible cell is refreshed in place through this delegate instead of being
        /// pooled and fetched again through tableCellAtIndex.
        /// </summary>
        public UpdateCell updateCell;
        /// <summary>
        /// Must update the data source and return true, or InsertCellAtIndex stops.
        /// </summary>
        public TableCellWillInsert tableCellWillInsert;
        /// <summary>
        /// Must remove the item from the data source and return true. RemoveCellAtIndex checks idx
        /// against the old count before calling it and rebuilds positions afterwards.
        /// </summary>
        public TableCellWillRemove tableCellWillRemove;
        public ReloadFinishCallback reloadFinishCallback;
        public OnDragCellStarted onDragCellStarted;
        public OnDragItemCreated onDragItemCreated;
        public OnDragCellEnded onDragCellEnded;
        public OnDragCellAvailable onDragCellAvailable;
        public OnTableScroll onTableScroll;

        /// <summary>
        /// When true, Start gives the table a BoxCollider and a drag scroll component so gaps in
        /// the content can be dragged, and UpdateContentSize fits that collider to short content.
        /// </summary>
        public bool dragTable = false; 
        public UIScrollView scrollview;
        /// <summary>
        /// offsetX and offsetY are constant shifts that GetCellPosition adds to every cell.
        /// </summary>
        public float offsetX = 0f;
        public float offsetY = 0f;
        /// <summary>
        /// The spacing is added after every cell in cellsPosition but dropped from the final total
        /// length.
        /// </summary>
        public float horizontalSpace = 0f;
        public float verticalSpace = 0f;
        /// <summary>
        /// Makes OnStoppedMoving snap the view to a cell boundary through CheckAligned.
        /// </summary>
        public bool alignedOnStopMoving = false;

        /// <summary>
        /// Panel local position captured in Start. GetScrollviewOffset and SetContainerOffset both
        /// measure relative to it.
        /// </summary>
        protected Vector3 initOffset;
        /// <summary>
        /// Panel position at the start of the current drag, used as the origin by GetDragLength.
        /// </summary>
        protected Vector3 currOffset;
        protected bool dragging = false;
        /// <summary>
        /// Length of the content along the axis, padded up to the view size. Only UpdateContentSize
        /// writes it.
        /// </summary>
        protected float contentSize = 0f;
        /// <summary>
        /// Stays true from a drag start or spring start until the scroll view reports it stopped or
        /// the spring finishes. Update refreshes cells only while this flag or dragging is set.
        /// </summary>
        protected bool momentumMoving = false;
        /// <summary>
        /// CheckIndex uses this margin to widen the visible range at both ends, so cells are
        /// created before they scroll fully into view.
        /// </summary>
        protected float clipOffsetDeltaMin;
        protected float clipOffsetDeltaMax;
        /// <summary>
        /// Set at the end of Start; until then ReloadData only records reloadOnStart.
        /// </summary>
        public bool isReady = false;
        private bool reloadOnStart;
        /// <summary>
        /// Grows on each frame of a drag. IsItemAbleDrag refuses item drags once it passes
        /// IsDragLength.
        /// </summary>
        private float dragAmount = 0f;

        /// <summary>
        /// Pool of inactive cells; DequeueCell takes from the front.
        /// </summary>
        protected List<UITableviewCell> freeCells = new List<UITableviewCell>();
        /// <summary>
        /// Active cells, which MoveCellInSight keeps sorted by Index. The first and last elements
        /// are therefore the lowest and highest visible indices that UpdateScroll trims.
        /// </summary>
        protected ArrayList usedCells = new ArrayList();
        /// <summary>
        /// Index values of the active cells, appended unsorted. Code that pairs indices[i] with
        /// usedCells[i] sorts this list first.
        /// </summary>
        protected List<uint> indices = new List<uint>();
        /// <summary>
        /// Start offset of each cell plus one final entry for the total length, so it holds count +
        /// 1 values when count is positive. Example: three cells of height 100 with verticalSpace
        /// 10 give 0, 110, 220 and 320.
        /// </summary>
        protected List<float> cellsPosition = new List<float>();
        /// <summary>
        /// Stays bottom-up unless Start finds a top pivot on a vertical scroll view.
        /// </summary>
        protected TableViewVerticalFillOrder verticalFillOrder = TableViewVerticalFillOrder.TableViewFillBottomUp;

        public UITableview()
        {

        }

        /// <summary>
        /// min widens the range that CheckIndex treats as visible, at both ends.
        /// </summary>
        public void SetClipOffsetParam(float min, float max) 
        {
            clipOffsetDeltaMin = min;
            clipOffsetDeltaMax = max;
        }

        /// <summary>
        /// Panel coordinate along the axis from the previous drag or momentum frame; GetDelta
        /// subtracts it.
        /// </summary>
        private float _lastOffset = 0.0f;

        private bool _enabledDrag = true;
        /// <summary>
        /// Toggles the drag scroll components inside every visible cell, and MoveCellInSight
        /// applies the value to cells shown later. UpdateContentSize rewrites the flag on each
        /// call, so a value set here lasts only until the next reload, insert or remove.
        /// </summary>
        public bool EnabledDrag 
        {
            get { return _enabledDrag; }
            set
            {
                _enabledDrag = value;
                if(usedCells != null)
                {
                    for(int i = 0; i < usedCells.Count; ++i)
                    {
                        UIDragScrollView[] ds = (usedCells[i] as UITableviewCell).GetComponentsInChildren<UIDragScrollView>(true);
                        if(ds != null)
                        {
                            for(int m = 0; m < ds.Length; ++m)
                            {
                                ds[m].enabled = _enabledDrag;
                            }
                        }
                    }
                }
            }
        }

        public float ContentSize { get { return contentSize; } }

        /// <summary>
        /// Assigns the scroll view's drag callbacks rather than adding to them, so handlers already
        /// there are replaced.
        /// </summary>
        protected virtual void Start()
        {
            if (scrollview == null)
            {
                scrollview = GetComponentInParent<UIScrollView>();
            }
            scrollview.onDragStarted = new UIScrollView.OnDragNotification(OnDragStarted);
            scrollview.onDragFinished = new UIScrollView.OnDragNotification(OnDragFinished);
            scrollview.onMomentumMove = new UIScrollView.OnDragNotification(OnMomentumMove);
            scrollview.onStoppedMoving = new UIScrollView.OnDragNotification(OnStoppedMoving);

            // Captured before any scrolling, so offset 0 means the panel is where it started.
            initOffset = scrollview.panel.cachedTransform.localPosition;
            currOffset = initOffset;
            if (dragTable)
            {
                BoxCollider collider = GetComponent<BoxCollider>();
                if (collider == null)
                {
                    collider = gameObject.AddComponent<BoxCollider>();
                    UIWidget widget = GetComponent<UIWidget>();
                    // Keeps the new collider matching the widget's size.
                    widget.autoResizeBoxCollider = true;

                }
                UIDragScrollView uidragScrollView = GetComponent<UIDragScrollView>();
                if (uidragScrollView == null)
                {
                    uidragScrollView = gameObject.AddComponent<UIDragScrollView>();
                    uidragScrollView.scrollView = scrollview;
                }
            }
            // A top-anchored vertical content grows downward, so offsets map to negative y. Any
            // other pivot keeps bottom-up.
            if (scrollview.movement == UIScrollView.Movement.Vertical)
            {
                if (scrollview.contentPivot == UIWidget.Pivot.TopLeft || scrollview.contentPivot == UIWidget.Pivot.TopRight || scrollview.contentPivot == UIWidget.Pivot.Top)
                {
                    verticalFillOrder = TableViewVerticalFillOrder.TableViewFillTopDown;
                }
                _lastOffset = currOffset.y;
            }
            else
            {
                _lastOffset = currOffset.x;
            }

            isReady = true;
            // Runs a reload that was requested before Start, now that initOffset is known.
            if (reloadOnStart)
            {
                reloadOnStart = false;
                ReloadData();
            }
		}

        /// <summary>
        /// On each frame of a drag or its momentum, reports the movement since the last frame and
        /// refreshes the visible cells. It then records the new position for the next delta.
        /// </summary>
        protected void Update()
        {
			if (dragging || momentumMoving) {
                if(onTableScroll != null)
                {
                    onTableScroll(this, GetDelta());
                }
				UpdateScroll();

                if(dragging)
                {
                    // GetDragLength is the distance from the drag start, not from the previous
                    // frame, so this adds that distance once per frame. Example: a panel held 3
                    // units from where the drag began for two frames gives 6, which is above
                    // IsDragLength 5.
                    dragAmount += GetDragLength();
                }

                if (scrollview.movement == UIScrollView.Movement.Horizontal)
                {
                    _lastOffset = scrollview.panel.cachedTransform.localPosition.x;
                }
                else
                {
                    _lastOffset = scrollview.panel.cachedTransform.localPosition.y;
                }
			}
        }

        /// <summary>
        /// Sentinel that GetIndexByOffset returns for offsets past the end of the content.
        /// </summary>
        public static uint InvalidIndex = uint.MaxValue;
        /// <summary>
        /// Brings the active cells in line with the range from CheckIndex. It pools cells off the
        /// front while their Index is below startIdx, then off the back while it is above endIdx,
        /// and finally creates every index in the range that has no cell. The trimming depends on
        /// usedCells being sorted by Index.
        /// </summary>
        public virtual void UpdateScroll()
        {
            uint startIdx = 0;
            uint endIdx = 0;
            uint cellCount = CheckIndex(ref startIdx, ref endIdx);
            if (cellCount == 0)
                return;

            uint preIdx = 0;
            uint maxIdx = cellCount - 1;

            if (usedCells.Count > 0)
            {
                UITableviewCell cell = usedCells[0] as UITableviewCell;
                preIdx = cell.Index;
                while (preIdx < startIdx)
                {
                    MoveCellOutOfSight(cell);

                    if (usedCells.Count > 0)
                    {
                        cell = usedCells[0] as UITableviewCell;
                        preIdx = cell.Index;
                    }
                    else
                        break;
                }
            }

            if (usedCells.Count > 0)
            {
                UITableviewCell cell = usedCells[usedCells.Count - 1] as UITableviewCell;
                preIdx = cell.Index;
                // The preIdx <= maxIdx test lets cells whose Index has gone past the current
                // count also be recycled from the tail.
                while (preIdx <= maxIdx && preIdx > endIdx)
                {
                    MoveCellOutOfSight(cell);
                    if (usedCells.Count > 0)
                    {
                        cell = usedCells[usedCells.Count - 1] as UITableviewCell;
                        preIdx = cell.Index;
                    }
                    else
                        break;
                }
            }

            // Indices already showing are left alone; the rest go through UpdateCellAtIndex, which
            // asks tableCellAtIndex for a cell.
            for (uint i = startIdx; i <= endIdx; ++i)
            {
                if (indices.Contains(i) == false)
                {
                    UpdateCellAtIndex(i);
                }
            }
        }

		/// <summary>
		/// momentumMoving is also set here, so Update keeps refreshing after release until
		/// OnStoppedMoving clears it. currOffset and dragAmount restart the measure of drag
		/// distance.
		/// </summary>
		public void OnDragStarted()
		{
			dragging = true;
			momentumMoving = true;
            currOffset = scrollview.panel.cachedTransform.localPosition;
            dragAmount = 0f;
            if (onDragStart != null)
            {
                onDragStart();
            }

		}

		/// <summary>
		/// Only the drag flag clears; any momentum continues to drive Update.
		/// </summary>
		public void OnDragFinished()
		{
			dragging = false;
		}

		public void OnMomentumMove()
		{
		}

		/// <summary>
		/// CheckAligned can start a spring, which sets momentumMoving again until the spring
		/// finishes.
		/// </summary>
		public void OnStoppedMoving() 
		{
            momentumMoving = false;
			if (isReady && alignedOnStopMoving == true)
			{
                CheckAligned();
			}
            if (onMoveingStop != null)
            {
                onMoveingStop();
            }
		}

        /// <summary>
        /// Unless the callback returns true to claim the drag, the dragged cell is removed from the
        /// table without being pooled, and later visible cells spring up to close the gap. The
        /// removal still needs tableCellWillRemove to agree.
        /// </summary>
        public override void OnDragItemStarted(UIDragCell dragCell)
        {
            if (onDragCellStarted != null && onDragCellStarted(this, dragCell))
                return;
             
            UITableviewCell cell = dragCell.GetComponent<UITableviewCell>(); 
            RemoveCellAtIndex(cell.Index, false, true);
        }

        /// <summary>
        /// Lets the callback supply the object that follows the pointer, and copies Index and Tag
        /// onto it so the drop handling can find the source item. Returns null when no callback is
        /// set or the callback returns null.
        /// </summary>
        public override GameObject OnDragItemCreated(UIDragCell dragCell)
        {
            GameObject go = null;
            if(onDragItemCreated != null)
            {
                go = onDragItemCreated(this, dragCell);
            }
            if(go != null)
            {
                UITableviewCell toCell = go.GetComponent<UITableviewCell>();
                if (toCell == null)
                    toCell = go.AddComponent<UITableviewCell>();
                UITableviewCell fromCell = dragCell.GetComponent<UITableviewCell>();
                toCell.Index = fromCell.Index;
                toCell.Tag = fromCell.Tag;

                return go;
            }

            return null;
        }

        /// <summary>
        /// Refuses item drags once the list has scrolled more than IsDragLength in this gesture;
        /// otherwise onDragCellAvailable decides.
        /// </summary>
        public override bool IsItemAbleDrag(UIDragCell dragCell)
        {
            if(dragAmount > IsDragLength)
                return false;

            if (onDragCellAvailable != null)
                return onDragCellAvailable(this, dragCell);
            return true;
        }

        /// <summary>
        /// Tests the dragged item's world corners against the panel's clip area. Without a UIRect
        /// it falls back to the widget, and returns false if there is none.
        /// </summary>
        public override bool IsTouchInSide(UIDragCell dragCell)
        {
            UIRect rect = dragCell.GetComponent<UIRect>();
            Vector3[] corners;
            if (rect != null)
            {
                corners = rect.worldCorners;
                return scrollview.panel.IsVisible(corners[0], corners[1], corners[2], corners[3]);
            }
            else
            {
                UIWidget widget = dragCell.GetComponent<UIWidget>();
                return widget!=null && scrollview.panel.IsVisible(widget);
            }
        }

        /// <summary>
        /// Finds the visible cell under the dragged item's position along the axis. Returns null
        /// when the position is past the content or that index has no active cell.
        /// </summary>
        public override UIDragCell GetTouchInSideItem(UIDragCell dragCell)
        {
            float p = GetDragInsideCellOffset(dragCell);
            uint idx = GetIndexByOffset(p);
            if(idx != InvalidIndex)
            {
                UITableviewCell cell = GetCellAtIndex(idx);
                if(cell != null)
                {
                    return cell.GetComponent<UIDragCell>();
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the index at which the dragged item would be inserted, or -1 when it sits near
        /// the middle of a cell rather than near a boundary. lotp measures how far within half the
        /// item's size it is past the start of cell idx, and notp how far it is before the next
        /// cell. Each stays -1 at the first or last cell.
        /// </summary>
        public int CheckInsertOrReplace(UITableviewCell cell)
        {
            UIDragCell dragCell = cell.GetComponent<UIDragCell>();
            UIWidget widget = dragCell.GetComponent<UIWidget>();
            float p = GetDragInsideCellOffset(dragCell);
            float size = 0;
            if(scrollview.movement == UIScrollView.Movement.Horizontal)
            {
                size = widget.width;
            }
            else
            {
                size = widget.height;
            }
            
            uint idx = GetIndexByOffset(p);
            if(idx != InvalidIndex)
            {
                float lp = GetOffsetByIndex(idx);
                float lotp = -1f;
                if(idx > 0)
                {
                    lotp = size * 0.5f - (p - lp);
                }

                float np;
                float notp = -1f;
                if(idx < numberCellsInTableview(this) - 1)
                {
                    np = GetOffsetByIndex(idx + 1);
                    notp = size * 0.5f - (np - p);
                }

                // Example: size 100, cells at 0, 100 and 200, and p 195 give idx 1, lotp 50 - 95 =
                // -45 and notp 50 - 5 = 45. The ratio 0.45 passes, and 195 > 150 makes the result
                // 2. With p 150 both values are 0 and the result is -1.
                if(lotp < 0 || lotp / size < 0.1f)
                {
                    if(notp < 0 || notp / size < 0.1f)
                        return -1;
                }

                float len = GetCellSize(idx);
                if (p > lp + 0.5f * len)
                {
                    ++idx;
                }
                return (int)idx;
            }
            return -1;

        }

        /// <summary>
        /// Reparents the drag cell under the table just long enough to read its position in table
        /// space, then restores the parent. MarkParentAsChanged runs after each change so the UI
        /// library refreshes the widget's parent references. Top-down vertical tables negate y, so
        /// the result uses the same sign as cellsPosition.
        /// </summary>
        public float GetDragInsideCellOffset(UIDragCell dragCell)
        {
            Transform parent = dragCell.transform.parent;
            dragCell.transform.parent = gameObject.transform;
            NGUITools.MarkParentAsChanged(dragCell.gameObject);
            Vector3 p = dragCell.transform.localPosition;
            dragCell.transform.parent = parent;
            NGUITools.MarkParentAsChanged(dragCell.gameObject);

            float offset = 0;
            if (scrollview.movement == UIScrollView.Movement.Horizontal)
            {
                offset = p.x;
            }
            else
            {
                if(verticalFillOrder == TableViewVerticalFillOrder.TableViewFillTopDown)
                    offset = -p.y;
                else
                    offset = p.y;
            }
            return offset;
        }

        /// <summary>
        /// A callback returning true takes over the drop; otherwise the dragged object is
        /// destroyed.
        /// </summary>
        public override void OnDragItemEnded(UIDragCell dragCell, UIDragContainer otherCaintainer, UIDragCell otherCell)
        {
            if (onDragCellEnded != null)
            {
                DragCellEndParam param = new DragCellEndParam();
                param.container = this;
                param.cell = dragCell;
                param.otherCaintainer = otherCaintainer;
                param.otherCell = otherCell;
                if (onDragCellEnded(param))
                    return;
            }
            
            //do default
            Object.Destroy(dragCell.gameObject);

        }

        /// <summary>
        /// Shared by all tables and compared with dragAmount.
        /// </summary>
        public static float IsDragLength = 5f;
        public float GetDragLength()
        {
            if(scrollview.movement == UIScrollView.Movement.Horizontal)
            {
                return Mathf.Abs(scrollview.panel.cachedTransform.localPosition.x - currOffset.x);
            }
            else
            {
                return Mathf.Abs(scrollview.panel.cachedTransform.localPosition.y - currOffset.y);
            }
        }

        /// <summary>
        /// Raw panel movement since the last Update, in panel coordinates. Its sign follows the
        /// panel rather than the offset convention.
        /// </summary>
        public float GetDelta()
        {
            if(scrollview.movement == UIScrollView.Movement.Horizontal)
            {
                return scrollview.panel.cachedTransform.localPosition.x - _lastOffset;
            }
            else
            {
                return scrollview.panel.cachedTransform.localPosition.y - _lastOffset;
            }
        }

        public float GetDragAmount()
        {
            return dragAmount;
        }

        /// <summary>
        /// Counts active cells, including those created in the clipOffsetDeltaMin margin.
        /// </summary>
        public uint InSightCellCount()
        {
            return (uint)usedCells.Count;
        }

        /// <summary>
        /// indices gives a quick rejection; the cell is then found by scanning usedCells. Returns
        /// null when that index is not active.
        /// </summary>
        public UITableviewCell GetCellAtIndex(uint idx)
        {
            if (indices.Contains(idx) == true)
            {
                for (int i = 0; i < usedCells.Count; ++i)
                {
                    UITableviewCell row = usedCells[i] as UITableviewCell;
                    if (row.Index == idx)
                    {
                        return row;
                    }
                }
            }
            
            return null;
        }

        /// <summary>
        /// idx is a position in the sorted active list, not a data index; position 0 holds the
        /// lowest visible Index.
        /// </summary>
        public UITableviewCell GetCellAtOrderIndex(uint idx)
        {
            if (idx < 0 || idx >= usedCells.Count)
                return null;

            return usedCells[(int)idx] as UITableviewCell;
        }

        /// <summary>
        /// With updateCell set, each visible cell is refreshed in place.
        /// </summary>
        public void UpdateInsightCells()
        {
            for (int i = 0; i < indices.Count; ++i)
            {
                UpdateCellAtIndex(indices[i]);
            }
        }

        /// <summary>
        /// Takes the oldest pooled cell, or null when the pool is empty. The cell is still
        /// inactive, and the table sets its Index afterwards.
        /// </summary>
        public UITableviewCell DequeueCell()
        {
            UITableviewCell cell = null;
            if (freeCells.Count > 0)
            {
                cell = freeCells[0];
                freeCells.RemoveAt(0);
            }
            return cell;
        }

        /// <summary>
        /// Returns the first pooled cell with a matching Tag, or null, so cells with different
        /// layouts can share one pool.
        /// </summary>
        public UITableviewCell DequeueCellByTag(int tag)
        {
            UITableviewCell cell = null;
            if (freeCells.Count > 0)
            {
                for(int i = 0; i < freeCells.Count; ++i)
                {
                    if(freeCells[i].Tag == tag)
                    {
                        cell = freeCells[i];
                        freeCells.RemoveAt(i);
                        break;
                    }
                }
            }
            
            return cell;
        }

        /// <summary>
        /// Only pools and hides the cell. It does not remove the cell from the active lists, so it
        /// suits cells that are not in view.
        /// </summary>
        public void Recycle(UITableviewCell cell)
        {
            cell.gameObject.SetActive(false);
            freeCells.Add(cell);
        }

		/// <summary>
		/// Pools every active cell, rebuilds positions and content size, clamps the current offset
		/// without animation and refills the view. Called before Start, it only schedules itself
		/// for Start. reloadFinishCallback runs even when the count is zero.
		/// </summary>
		public void ReloadData()
		{
            if (isReady == false)
            {
                reloadOnStart = true;
                return;
            }

			// Before clear free cells, we must store all cells into unused container
			for (int i = 0; i < usedCells.Count; ++i)
			{
                UITableviewCell cell = usedCells [i] as UITableviewCell;
                freeCells.Add(cell);
                cell.gameObject.SetActive(false);
			}
            usedCells.Clear();
            indices.Clear();
            cellsPosition.Clear();    

            UpdateCellsPosition();
            UpdateContentSize();

            // reset table's current offset
			if (numberCellsInTableview != null && numberCellsInTableview(this) > 0)
            {
                // Example: if a reload shrinks the content so MaxOffset drops from 900 to 300
                // while the offset is 700, the table jumps to 300 before any cells are created.
                float p = GetScrollviewOffset();
                float min = MinOffset();
                if (p < min)
                {
                    SetContainerOffset(min, false);
                }
                else
                {
                    float max = MaxOffset();
                    if(p > max)
                    {
                        SetContainerOffset(max, false);
                    }
                }
                UpdateScroll();
            }

            if(reloadFinishCallback != null)
            {
                reloadFinishCallback(this);
            }
		}

        /// <summary>
        /// Destroys every active and pooled cell immediately. contentSize and the widget size are
        /// left unchanged until a later ReloadData.
        /// </summary>
        public void Clear()
        {
            indices.Clear();
            cellsPosition.Clear();
            if(usedCells != null)
            {
                for(int i = 0; i < usedCells.Count; ++i)
                {
                    Object.DestroyImmediate((usedCells[i] as UITableviewCell).gameObject);
                }
                usedCells.Clear();
            }
            if(freeCells != null)
            {
                for(int i = 0; i < freeCells.Count; ++i)
                {
                    Object.DestroyImmediate(freeCells[i].gameObject);
                }
                freeCells.Clear();
            }
        }

        /// Updates the content at the requested index. Cleans the cell's content and calls tableCellAtIndex to fill them
        public void UpdateCellAtIndex(uint idx)
        {
            // Out-of-range indices are ignored, including the one past the end that
            // RemoveCellAtIndex asks for.
            if (IsIndexValid(idx) == false)
                return;

            UITableviewCell cell = GetCellAtIndex(idx);
            if(cell != null)
            {
                if (updateCell != null)
                {
                    updateCell(this, cell);
                    return;
                }
                // Without updateCell the existing cell is pooled first, so tableCellAtIndex can
                // hand back the same cell.
                MoveCellOutOfSight(cell);
            }
            
            cell = tableCellAtIndex(this, idx);
            cell.Index = idx;
            MoveCellInSight(cell);
            return;
        }

        /// <summary>
        /// idx is clamped to the old count. The callback tableCellWillInsert must grow the data
        /// source before IsIndexValid checks idx against the new count. Returns without change
        /// when no callback is set or the callback returns false.
        /// </summary>
        public void InsertCellAtIndex(uint idx, bool moveCell = true, uint numCell = 1)
        {
            uint count = numberCellsInTableview(this);
            if (idx >= count)
                idx = count;
            
            if (tableCellWillInsert == null || !tableCellWillInsert(this, idx, numCell))
                return;
            if (IsIndexValid(idx) == false)
            {
                return;
            }

            UpdateCellsPosition();
            UpdateContentSize();
            indices.Sort();
            // Existing cells shift only when a cell is showing at idx. After the Sort above,
            // indices[i] and usedCells[i] refer to the same cell, and every entry at or above idx
            // moves up by numCell. Example: showing 3, 4 and 5 and inserting two cells at 4 moves
            // them to 3, 6 and 7, and the loop below creates 4 and 5.
            UITableviewCell cell = GetCellAtIndex(idx);
            if(cell != null)
            {
                for (int i = 0; i < indices.Count; ++i)
                {
                    if (indices[i] < idx)
                        continue;
                    cell = usedCells[i] as UITableviewCell;
                    cell.Index = cell.Index + numCell;
                    indices[i] = cell.Index;
                    if (moveCell)
                    {
                        // With moveCell the shifted cells spring to their new slots; otherwise
                        // they jump there.
                        SpringPosition.Begin(cell.gameObject, GetCellPosition(cell.Index), 15F);
                    }
                    else
                    {
                        SetCellPosition(cell);
                    }
                }
            }
            // New cells are created even if they land outside the visible range; the next
            // UpdateScroll pools any that fall outside it.
            for (uint i = 0; i < numCell; ++i)
            {
                cell = tableCellAtIndex(this, idx + i);
                cell.Index = idx + i;
                MoveCellInSight(cell);
            }

            return;
        }

        /// <summary>
        /// Inserts a cell whose Index is already set and which the data source already counts. The
        /// cell keeps its current world position and springs into its slot, while visible cells at
        /// or after that index spring one slot on.
        /// </summary>
        public void InsertCell(UITableviewCell cell)
        {
            uint idx = cell.Index;
            if (IsIndexValid(idx) == false)
            {
                return;
            }

            UpdateCellsPosition();
            UpdateContentSize();
            indices.Sort();

            Vector3 p = cell.gameObject.transform.position;
            if(cell!= null)
            {
                for (int i = 0; i < indices.Count; ++i)
                {
                    if (indices[i] < idx)
                        continue;
                    UITableviewCell shifted = usedCells[i] as UITableviewCell;
                    shifted.Index = shifted.Index + 1;
                    indices[i] = shifted.Index;
                    SpringPosition.Begin(shifted.gameObject, GetCellPosition(shifted.Index), 15F);     
                }
            }
            // The passed cell goes to the pool and tableCellAtIndex supplies the cell that is
            // shown. That cell's world position is set to where the passed one was, so the
            // animation starts from there.
            MoveCellOutOfSight(cell);
            cell = tableCellAtIndex(this, idx);
            cell.Index = idx;
            MoveCellInSight(cell);
            cell.gameObject.transform.position = p;

            SpringPosition.Begin(cell.gameObject, GetCellPosition(cell.Index), 15F);
        }

        /// <summary>
        /// Removes the active cell at idx once tableCellWillRemove agrees, shifts later visible
        /// cells down one index and fills the tail. With recycle false the cell stays active and is
        /// not pooled, leaving its GameObject to the caller, as in OnDragItemStarted. Returns right
        /// after the callback when no active cell has that index.
        /// </summary>
        public void RemoveCellAtIndex(uint idx, bool recycle, bool move = true)
        {
            if (IsIndexValid(idx) == false)
            {
                return;
            }
            if (tableCellWillRemove == null || tableCellWillRemove(this, idx) == false)
                return;

            UITableviewCell cell = GetCellAtIndex(idx);
            if(cell == null)
            {
                return;
            }
            usedCells.Remove(cell);
            indices.Remove(cell.Index);
            if (recycle)
            {
                freeCells.Add(cell);
                cell.gameObject.SetActive(false);
            }

            UpdateCellsPosition();
            UpdateContentSize();
            indices.Sort();
            // Example: showing 4, 5 and 6 and removing 5 leaves 4 and 5 (the old 6), and the call
            // below creates index 6 for the slot that came into view.
            if (indices.Count > 0)
            {
                for (int i = 0; i < indices.Count; ++i)
                {
                    if (indices[i] < cell.Index)
                        continue;
                    cell = usedCells[i] as UITableviewCell;
                    cell.Index = cell.Index - 1;
                    if (move)
                    {
                        SpringPosition.Begin(cell.gameObject, GetCellPosition(cell.Index), 15F);
                    }
                    else
                    {
                        SetCellPosition(cell);
                    }
                    indices[i] = cell.Index;
                }
                UpdateCellAtIndex(indices[indices.Count - 1] + 1);
            }

            // When removal shortens the content below the current position, the offset is clamped
            // with a spring. Tables that disable drag when content fits are left where they are.
            if (scrollview.disableDragIfFits == false)
            {
                float p = GetScrollviewOffset();
                float min = MinOffset();
                if (p < min)
                {
                    SetContainerOffset(min);
                }
                else
                {
                    float max = MaxOffset();
                    if (p > max)
                    {
                        SetContainerOffset(max);
                    }
                }
            }

            return;
        }

        /// <summary>
        /// Each entry is the running total before that cell. The final entry subtracts the last
        /// spacing, so the content ends at the last cell's edge and GetCellSize includes the
        /// spacing for every cell except the last.
        /// </summary>
        public virtual void UpdateCellsPosition()
        {
            cellsPosition.Clear();
            uint cellsCount = numberCellsInTableview(this);
            if(cellsCount > 0)
            {
                int capacity = (int)cellsCount + 1;
                if (cellsPosition.Capacity < capacity)
                    cellsPosition.Capacity = capacity;

                float pos = 0;
                for (uint idx = 0; idx < cellsCount; ++idx)
                {
                    cellsPosition.Add(pos);
                    Vector2 size = tableCellSizeForIndex(this, idx);
                    if(scrollview.movement == UIScrollView.Movement.Horizontal)
                    {
                        pos += size.x + horizontalSpace;
                    }
                    else
                    {
                        pos += size.y + verticalSpace;
                    }
                }
                if(scrollview.movement == UIScrollView.Movement.Horizontal)
                {
                    cellsPosition.Add(pos - horizontalSpace);
                }
                else
                {
                    cellsPosition.Add(pos - verticalSpace);
                }
            }
        }

        /// <summary>
        /// Scrolls the least distance needed to show cell idx whole; the first and last cells go to
        /// the ends. Nothing happens if the cell already fits between scrollOffset and scrollOffset
        /// + viewSize - cellSize. Otherwise its start is aligned with the view start when it lies
        /// before the view, and its end with the view end when it lies after. Example: view 300, a
        /// cell at 500 of size 100 and offset 100 give offset 300.
        /// </summary>
        public void MoveCellInView(uint idx, bool motion)
        {
            uint cellCount = numberCellsInTableview(this);
            if(idx >= cellCount)
            {
                return;
            }
            if(idx == 0)
            {
                SetContainerOffset(MinOffset(), motion);
                if (!motion)
                    UpdateScroll();
                return;
            }
            if(idx == cellCount - 1)
            {
                SetContainerOffset(MaxOffset(), motion);
                if (!motion)
                    UpdateScroll();
                return;
            }

            float p = GetOffsetByIndex(idx);
            float scrollOffset = GetScrollviewOffset();
            float offset;
            float viewSize = 0;
            if(scrollview.movement == UIScrollView.Movement.Horizontal)
            {
                // Clip softness is removed from both sides, so only the fully visible area counts.
                viewSize = scrollview.panel.GetViewSize().x - scrollview.panel.clipSoftness.x * 2;
            }
            else
            {
                viewSize = scrollview.panel.GetViewSize().y - scrollview.panel.clipSoftness.y * 2;
            }
            float cellSize = GetCellSize(idx);
            if(p >= scrollOffset && p <= scrollOffset + viewSize - cellSize)
            {
                return;
            }
            if(p < scrollOffset)
            {
                offset = p;
            }
            else
            {
                offset = -viewSize + p + cellSize;
            }

            SetContainerOffset(offset, motion);
            // Without motion, UpdateScroll runs now because no spring drives Update.
            if (!motion)
                UpdateScroll();
        }

		/// <summary>
		/// Uses the view size along the scroll axis. The offset is clamped so the ends cannot be
		/// centred past the content.
		/// </summary>
		public void MoveCellToCebter(uint idx)
		{
            float p = GetOffsetByIndex(idx);
            float viewSize;
            Vector2 size = scrollview.panel.GetViewSize();
            if(scrollview.movement == UIScrollView.Movement.Horizontal)
                viewSize = size.x - scrollview.panel.clipSoftness.x * 2;
            else
                viewSize = size.y - scrollview.panel.clipSoftness.y * 2;
            float cellSize = GetCellSize(idx);
            // Example: p 500, view 300 and cell 100 give 500 - 150 + 50 = 400, which is then
            // clamped to MinOffset..MaxOffset.
            float offset = p - viewSize * 0.5f + cellSize * 0.5f;
            float min = MinOffset();
            float max = MaxOffset();
            if(offset < min)
            {
                offset = min;
            }
            if(offset > max)
            {
                offset = max;
            }

            SetContainerOffset(offset, false);
            UpdateScroll();
		}

        /// <summary>
        /// Sizes the table's widget across the axis to the view size and along it to the content
        /// length, or to the view size if that is larger. That length is stored as contentSize, so
        /// MaxOffset is 0 for short content. Short content keeps a collider over just the cells
        /// when dragTable is set and disableDragIfFits is false; otherwise dragging is switched off
        /// for the table collider and the cells.
        /// </summary>
        public virtual void UpdateContentSize()
        {
            // The flag is reset to true so long content turns dragging back on; cells are touched
            // below only if the value changed.
            bool wasEnabled = _enabledDrag;
            _enabledDrag = true;
            uint cellsCount = numberCellsInTableview(this);
            if (cellsCount > 0)
            {
                UIWidget ctl = gameObject.GetComponent<UIWidget>();
                ctl.pivot = scrollview.contentPivot;

                //update content size
                float viewSize = 0;
                if (scrollview.movement == UIScrollView.Movement.Horizontal)
                {
                    // Truncated to an int because widget sizes are integers.
                    int p = (int)cellsPosition[(int)cellsCount];
                    ctl.height = (int)(scrollview.panel.GetViewSize().y - scrollview.panel.clipSoftness.y * 2);
                    viewSize = scrollview.panel.GetViewSize().x - scrollview.panel.clipSoftness.x * 2;
                    if(p < viewSize)
                    {
                        if (dragTable && scrollview.disableDragIfFits == false)
                        {
                            //drag table
                            float length = p + horizontalSpace;
                            // The length includes one spacing beyond the last cell. The centre
                            // sits at half the length along +x because the content starts at the
                            // table origin.
                            BoxCollider collider = GetComponent<BoxCollider>();
                            collider.enabled = true;
                            collider.size = new Vector3(length, collider.size.y, 1); ;
                            collider.center = new Vector3(length * 0.5f, collider.center.y, 0);
                        }
                        else
                        {
                            //close scrollview drag
                            BoxCollider collider = GetComponent<BoxCollider>();
                            if (collider != null)
                            {
                                collider.enabled = false;
                            }
                            _enabledDrag = false;
                        }
                        
                        // Short content is padded to the view size. Example: 320 of content in a
                        // 500 view gives a width and contentSize of 500.
                        p = (int)viewSize;
                    }
                    else
                    {
                        if (dragTable)
                        {
                            BoxCollider collider = GetComponent<BoxCollider>();
                            if (collider != null)
                            {
                                collider.enabled = true;
                            }
                        }
                    }
                    ctl.width = p;

                    contentSize = p;
                }
                else
                {
                    int p = (int)cellsPosition[(int)cellsCount];
                    ctl.width = (int)(scrollview.panel.GetViewSize().x - scrollview.panel.clipSoftness.x * 2);
                    viewSize = scrollview.panel.GetViewSize().y - scrollview.panel.clipSoftness.y * 2;
                    if(p < viewSize)
                    {
                        if (dragTable && scrollview.disableDragIfFits == false)
                        {
                            //drag table
                            float length = p + verticalSpace;
                            BoxCollider collider = GetComponent<BoxCollider>();
                            collider.enabled = true;
                            collider.size = new Vector3(collider.size.x, length, 1);
                            // Top-down content extends below the origin, so the collider centre is
                            // at negative half length.
                            if(verticalFillOrder == TableViewVerticalFillOrder.TableViewFillBottomUp)
                                collider.center = new Vector3(collider.center.x, length * 0.5f, 0);
                            else
                            {
                                collider.center = new Vector3(collider.center.x, -length * 0.5f, 0);
                            }
                        }
                        else
                        {
                            //close scrollview drag
                            BoxCollider collider = GetComponent<BoxCollider>();
                            if (collider != null)
                            {
                                collider.enabled = false;
                            }
                            _enabledDrag = false;
                        }

                        p = (int)viewSize;
                    }
                    else
                    {
                        //fill viewport
                        if (dragTable)
                        {
                            BoxCollider collider = GetComponent<BoxCollider>();
                            if (collider != null)
                            {
                                collider.enabled = true;
                            }
                        }
                    }
                    ctl.height = p;
                    contentSize = p;
                }

                //update scrollbar trumb
                UpdateScrollBarThumb();
            }

            if(wasEnabled != _enabledDrag)
            {
                for (int i = 0; i < usedCells.Count; ++i)
                {
                    UIDragScrollView[] ds = (usedCells[i] as UITableviewCell).GetComponentsInChildren<UIDragScrollView>(true);
                    if (ds != null)
                    {
                        for (int m = 0; m < ds.Length; ++m)
                        {
                            ds[m].enabled = _enabledDrag;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scales the thumb to the visible fraction of the content, never below 40. Only one bar is
        /// updated, the vertical one when present. The foreground length wins over the background
        /// when both exist, and the viewport is used when neither gives a length. Example: bar 400,
        /// viewport 400 and content 1600 give 100.
        /// </summary>
        private void UpdateScrollBarThumb()
        {
            if (scrollview.verticalScrollBar != null && scrollview.verticalScrollBar.thumb)
            {
                UIWidget thumb = scrollview.verticalScrollBar.thumb.GetComponent<UIWidget>();
                int height = 0;
                float viewport = scrollview.panel.GetViewSize().y - scrollview.panel.clipSoftness.y * 2;
                if (scrollview.verticalScrollBar.backgroundWidget != null)
                {
                    height = scrollview.verticalScrollBar.backgroundWidget.height;
                }
                if (scrollview.verticalScrollBar.foregroundWidget != null)
                {
                    height = scrollview.verticalScrollBar.foregroundWidget.height;
                }
                float barSize = 0;
                if (height != 0)
                {
                    barSize = height;
                }
                else
                {
                    barSize = viewport;
                }
                float proportion = viewport / contentSize;
                if (proportion > 1)
                    proportion = 1;
                int realHeight = (int)(barSize * proportion);
                if (realHeight < 40)
                    realHeight = 40;
                thumb.height = realHeight;

                scrollview.verticalScrollBar.ForceUpdate();
            }
            else if (scrollview.horizontalScrollBar != null && scrollview.horizontalScrollBar.thumb)
            {
                UIWidget thumb = scrollview.horizontalScrollBar.thumb.GetComponent<UIWidget>();
                int width = 0;
                float viewport = scrollview.panel.GetViewSize().x - scrollview.panel.clipSoftness.x * 2;
                if (scrollview.horizontalScrollBar.backgroundWidget != null)
                {
                    width = scrollview.horizontalScrollBar.backgroundWidget.width;
                }
                if (scrollview.horizontalScrollBar.foregroundWidget != null)
                {
                    width = scrollview.horizontalScrollBar.foregroundWidget.width;
                }
                float barSize = 0;
                if (width != 0)
                {
                    barSize = width;
                }
                else
                {
                    barSize = viewport;
                }
                float proportion = viewport / contentSize;
                if (proportion > 1)
                    proportion = 1;
                int realWidth = (int)(barSize * proportion);
                if (realWidth < 40)
                    realWidth = 40;
                thumb.width = realWidth;

                scrollview.horizontalScrollBar.ForceUpdate();
            }
        }

        /// <summary>
        /// Accepts 0..count, where count returns the content end; it reads the table built by
        /// UpdateCellsPosition.
        /// </summary>
        public float GetOffsetByIndex(uint idx)
        {
            return cellsPosition[(int)idx];
        }

        /// <summary>
        /// Every branch returns 0 in this class.
        /// </summary>
        public virtual float MinOffset()
        {
            if (scrollview.movement == UIScrollView.Movement.Horizontal)
            {
                return 0;
            }
            else
            {
                if(verticalFillOrder == TableViewVerticalFillOrder.TableViewFillTopDown)
                    return 0;
                return 0;
            }
        }

        /// <summary>
        /// Content length minus the view's clip size without softness, the same for both vertical
        /// fill orders. It is zero when UpdateContentSize has padded short content to the view
        /// size.
        /// </summary>
        public virtual float MaxOffset()
        {
            if (scrollview.movement == UIScrollView.Movement.Horizontal)
            {
                return contentSize - (scrollview.panel.GetViewSize().x - scrollview.panel.clipSoftness.x * 2);
            }
            else
            {
                if(verticalFillOrder == TableViewVerticalFillOrder.TableViewFillTopDown)
                {
                    return contentSize - (scrollview.panel.GetViewSize().y - scrollview.panel.clipSoftness.y * 2);
                }
                else
                {
                    return contentSize - (scrollview.panel.GetViewSize().y - scrollview.panel.clipSoftness.y * 2);
                }
            }
        }

        /// <summary>
        /// Searches cellsPosition for the cell whose range contains offset. Both ends are
        /// inclusive, so an offset on a boundary may match either neighbour. Offsets before the
        /// content leave low at 0 and give 0, as does a zero count; offsets past the end give
        /// InvalidIndex. Example: positions 0, 110, 220 and 320 with offset 150 return 1, and 400
        /// returns InvalidIndex.
        /// </summary>
        public uint GetIndexByOffset(float offset)
        {
            // 二分查找
            int low = 0;
            int high = (int)numberCellsInTableview(this) - 1;
            while (high >= low)
            {
                int mid = low + (high - low) / 2;
                float midVal = cellsPosition[mid];
                float nextVal = cellsPosition[mid + 1];
                if (offset >= midVal && offset <= nextVal)
                    return (uint)mid;
                if (offset < midVal)
                    high = mid - 1;
                else
                    low = mid + 1;
            }
            if (low <= 0)
                return 0;
            return InvalidIndex;
        }

        //detla: 正值则正序移动，负值逆序移动
        public void MoveOffset(float delta, bool ignoreBoundary, bool spring = true)
        {
            // Adds delta to the current offset, clamps it unless ignoreBoundary is set, and moves
            // there. Without spring the cells are refreshed at once.
            float p = GetScrollviewOffset();
            p += delta;
            if(ignoreBoundary == false)
            {
                float min = MinOffset();
                if(p < min)
                {
                    p = min;
                }
                else
                {
                    float max = MaxOffset();
                    if(p > max)
                    {
                        p = max;
                    }
                }
            }

            SetContainerOffset(p, spring);
            if (!spring)
                UpdateScroll();
        }

        /// <summary>
        /// Inverse of GetScrollviewOffset: converts an offset into a panel position relative to
        /// initOffset. A spring animates there and sets momentumMoving so Update refreshes cells on
        /// the way. The immediate path moves the panel and shifts clipOffset by the opposite
        /// amount, which keeps the clip area in place on screen while the content moves, then
        /// refreshes the scrollbars.
        /// </summary>
        public void SetContainerOffset(float offset, bool spring = true)
		{
            if(scrollview != null && scrollview.panel != null)
            {
                Vector3 newOffset = Vector3.zero;
                if (scrollview.movement == UIScrollView.Movement.Horizontal)
                {
                    newOffset.x = -offset;
                }
                else
                {
                    if(verticalFillOrder == TableViewVerticalFillOrder.TableViewFillTopDown)
                        newOffset.y = offset;
                    else
                        newOffset.y = -offset;
                }
                if (spring)
                {
                    momentumMoving = true;
                    SpringPanel sp = SpringPanel.Begin(scrollview.panel.cachedGameObject, initOffset + newOffset, 8f);
                    sp.onFinished = OnSetContainerOffsetSpringFinished;
                }
                else
                {
                    // Stops any running spring so it cannot pull the panel away from the new
                    // position.
                    scrollview.DisableSpring();
                    Vector3 oldPos = scrollview.panel.cachedGameObject.transform.localPosition;
                    Vector3 newPos = initOffset + newOffset;
                    scrollview.panel.cachedGameObject.transform.localPosition = newPos;
                    Vector3 step = newPos - oldPos;
                    Vector2 clipOffset = scrollview.panel.clipOffset;
                    clipOffset.x -= step.x;
                    clipOffset.y -= step.y;
                    scrollview.panel.clipOffset = clipOffset;
                    scrollview.UpdateScrollbars(true);
                }
            }
        }

        /// <summary>
        /// Ends the momentum state started by a spring, so Update stops refreshing.
        /// </summary>
        private void OnSetContainerOffsetSpringFinished() 
        {
            momentumMoving = false;
            if(onSetContainerOffsetSpringFinish != null)
            {
                onSetContainerOffsetSpringFinish();
            }	
        } 

        /// <summary>
        /// Difference of adjacent cellsPosition entries, so it includes the spacing after the cell
        /// except for the last; 0 for an out-of-range index.
        /// </summary>
        public virtual float GetCellSize(uint idx)
        {
            uint cellsCount = numberCellsInTableview(this);
            if (cellsCount > 0 && idx < cellsCount)
            {
                return cellsPosition[(int)(idx + 1)] - cellsPosition[(int)idx];
            }
            return 0;
        }

        /// <summary>
        /// Keeps usedCells, freeCells and indices in step; the cell is hidden but stays parented
        /// under the table.
        /// </summary>
        protected void MoveCellOutOfSight(UITableviewCell cell)
        {
            usedCells.Remove(cell);
            freeCells.Add(cell);
            indices.Remove(cell.Index);

            cell.gameObject.SetActive(false);
        }

        /// <summary>
        /// Sorting after every add keeps usedCells ordered by Index for UpdateScroll. Child drag
        /// scroll views get the current drag flag and are pointed at this table's scroll view.
        /// </summary>
        protected void MoveCellInSight(UITableviewCell cell)
        {
            usedCells.Add(cell);
            indices.Add(cell.Index);

            cell.gameObject.SetActive(true);
            SetCellPosition(cell);

            usedCells.Sort(new TableCellsCompare());
            UIDragScrollView[] ds = cell.GetComponentsInChildren<UIDragScrollView>(true);
            if(ds != null)
            {
                for(int i = 0; i < ds.Length; ++i)
                {
                    ds[i].enabled = _enabledDrag;
                    if(ds[i].scrollView != scrollview)
                    {
                        ds[i].scrollView = scrollview;
                    }
                }
            }
        }

		/// <summary>
		/// Reparents the cell under the table if needed, then places it from its Index.
		/// </summary>
		protected virtual void SetCellPosition(UITableviewCell cell)
		{
            if(cell.gameObject.transform.parent != gameObject.transform)
            {
                cell.gameObject.transform.parent = gameObject.transform;
            }
            cell.gameObject.transform.localPosition = GetCellPosition(cell.Index);
		}

        /// <summary>
        /// Horizontal cells go along +x. Vertical cells go along +y bottom-up or -y top-down,
        /// matching the sign flips in GetScrollviewOffset.
        /// </summary>
        protected virtual Vector3 GetCellPosition(uint idx)
        {
            float offset = GetOffsetByIndex(idx);
            if(scrollview.movement == UIScrollView.Movement.Horizontal)
            {
                return new Vector3(offset + offsetX, offsetY, 0);
            }
            else
            {
                if(verticalFillOrder == TableViewVerticalFillOrder.TableViewFillTopDown)
                    return new Vector3(offsetX, -offset + offsetY, 0);
                else
                    return new Vector3(offsetX, offset + offsetY, 0);
            }
        }

        private float ClampOffset(float offset)
        {
            float min = MinOffset();
            if(offset < min)
            {
                return min;
            }

            float max = MaxOffset();
            if(offset > max)
            {
                return max;
            }
            return offset;
        }

        /// <summary>
        /// Snaps to the start of the first visible cell or of the next one, whichever is nearer.
        /// Example: a cell at 200 of size 100 snaps back to 200 from offset 240 and forward to 300
        /// from 260. Returns false when there are no cells or the view is already aligned; the last
        /// cell snaps to its start without clamping.
        /// </summary>
        protected virtual bool CheckAligned()
        {
            uint startIdx = 0;
            uint endIdx = 0;

            uint count = CheckIndex(ref startIdx, ref endIdx);
            if (count == 0)
                return false;

            float scrollOffset = GetScrollviewOffset();
            float cellOffset = GetOffsetByIndex(startIdx);
            if (startIdx == count - 1)
            {
                SetContainerOffset(cellOffset);
                return true;
            }

            float length = GetCellSize(startIdx);
            float halfLength = 0.5f * length;
            float nextOffset = cellOffset + length;

            float delta = scrollOffset - cellOffset;
            if (delta == 0)
            {
                return false;
            }
            if (delta < halfLength)
            {
                //move in to current view
                SetContainerOffset(ClampOffset(cellOffset), true);
            }
            else
            {
                SetContainerOffset(ClampOffset(nextOffset), true);
            }

            return true;
        }

        /// <summary>
        /// Looks up two offsets: the current offset minus clipOffsetDeltaMin, and the offset plus
        /// the full view size plus clipOffsetDeltaMin. Each result is clamped to the last index
        /// when past the end. Returns the count, or 0 with both indices untouched when empty.
        /// Example: ten cells of 100, offset 150, view 300 and margin 0 give 1 and 4.
        /// </summary>
        protected virtual uint CheckIndex(ref uint startIdx, ref uint endIdx)
        {
            uint count = numberCellsInTableview(this);
            if (count == 0)
                return 0;

            uint maxIdx = count - 1;

            float offset = GetScrollviewOffset();
            float realOffset = offset - clipOffsetDeltaMin;

            startIdx = GetIndexByOffset(realOffset);
            if (startIdx == InvalidIndex)
            {
                startIdx = maxIdx;
            }

            if (scrollview.movement == UIScrollView.Movement.Horizontal)
            {
                offset += scrollview.panel.GetViewSize().x;
            }
            else
            {
                offset += scrollview.panel.GetViewSize().y;
            }

            realOffset = offset + clipOffsetDeltaMin;
            endIdx = GetIndexByOffset(realOffset);
            if (endIdx == InvalidIndex)
            {
                endIdx = maxIdx;
            }

            return count;
        }

        protected bool IsIndexValid(uint idx)
        {
            // Rejects the sentinel, an empty table and any index at or beyond the current count.
            if (idx == InvalidIndex)
                return false;

            uint cellsCount = numberCellsInTableview(this);
            if (cellsCount == 0 || idx >= cellsCount)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// How far the content has scrolled from where Start found it, positive into the content.
        /// As the offset grows, horizontal content moves left, top-down content moves up and
        /// bottom-up content moves down.
        /// </summary>
        public float GetScrollviewOffset()
        {
            if (scrollview.movement == UIScrollView.Movement.Horizontal)
            {
                return initOffset.x - scrollview.panel.cachedTransform.localPosition.x;
            }
            else
            {
                if(verticalFillOrder == TableViewVerticalFillOrder.TableViewFillTopDown)
                {
                    return scrollview.panel.cachedTransform.localPosition.y - initOffset.y;
                }
                else
                {
                    return initOffset.y - scrollview.panel.cachedTransform.localPosition.y;
                }
            }
        }
    }
}

/*
 * Base drop target for UIDragCell. Subclasses override its hooks to allow, create, track and
 * finish drags, and a cell pairs only containers whose filter values are equal.
 */
using UnityEngine;

namespace UIExt
{
    public class DragCellEndParam
    {
        public UIDragContainer container;
        public UIDragCell cell;
        public UIDragContainer otherCaintainer;
        public UIDragCell otherCell;
    }

    public class UIDragContainer : MonoBehaviour
    {
        /// <summary>
        /// Cells match source and destination containers by equality of this value.
        /// </summary>
        public int filter;

        public Transform parentOnDrag;
        public virtual void OnDragItemStarted(UIDragCell dragCell) { }
        public virtual void OnDragItemEnded(UIDragCell dragCell, UIDragContainer otherCaintainer, UIDragCell otherCell) { }

        public virtual bool IsItemAbleDrag(UIDragCell dragCell) { return true; }
        /// <summary>
        /// Returning the cell's own object makes the cell drag the original instead of a clone;
        /// returning null asks for a default copy.
        /// </summary>
        public virtual GameObject OnDragItemCreated(UIDragCell dragCell) { return dragCell.gameObject; }

        /// <summary>
        /// The base answer of false means the cell's release fallback never picks this container.
        /// </summary>
        public virtual bool IsTouchInSide(UIDragCell dragCell) { return false; }
        public virtual UIDragCell GetTouchInSideItem(UIDragCell dragCell) { return null; }
    }
}

/*
 * Lets a UI object be dragged between drop containers after a press and hold. OnPress arms a
 * timer, and Update flags a pending start once the delay has passed. The next OnDrag then calls
 * StartDragging instead of moving. StartDragging asks the enclosing UIDragContainer for
 * permission, then drags either this object or a clone that takes over the current touch. Later
 * OnDrag calls move the dragged object by the scaled delta, and OnDragEnd or StopDragging releases
 * it, looks for a destination container with the same filter and reports the outcome to the source
 * container.
 */
using UnityEngine;
using System.Collections;
using UIExt;

/// <summary>
/// Attaching this script to an object will make it draggable by mouse. How is it different from using
/// the drag scroll view? First and foremost, a scroll view (panel) will be moved, not this object.
/// Second, dragging is limited by the scroll view's bounds, so you can't drag it too far.
/// This script just moves the object, and nothing else.
/// </summary>

public class UIDragCell : MonoBehaviour
{
    /// <summary>
    /// 是否clone一个拖动
    /// </summary>
    public bool cloneOnDrag;

    /// <summary>
    /// Seconds the press must be held before a drag may start; with 0.2, a press at time 5.0 can
    /// begin dragging only after 5.2.
    /// </summary>
    public float pressAndHoldDelay = 0.2f;
    protected Transform mTrans;
    protected Collider mCollider;
    protected Collider2D mCollider2D;
    protected UIButton mButton;
    protected UIRoot mRoot;
    protected float mDragStartTime = 0f;
    protected UIDragScrollView mDragScrollView;
    protected bool mPressed = false;
    protected bool mDragging = false;
    protected bool mStartingDrag = false;
    /// <summary>
    /// The container found above the cell when the drag starts; release reuses its filter and
    /// callbacks, so it must stay set for the whole drag.
    /// </summary>
    protected UIDragContainer mSourceContainer;

    /// <summary>
    /// Caches components and the root. The clone path also calls this by hand on a new cell,
    /// because that cell needs its cache before OnDragDropStart runs in the same frame.
    /// </summary>
    protected virtual void Start()
    {
        mTrans = transform;
        mCollider = collider;
        mCollider2D = collider2D;
        mButton = GetComponent<UIButton>();
        mDragScrollView = GetComponent<UIDragScrollView>();
        // The search starts from the parent; OnDrag and the release fallback both need a non-null
        // root.
        mRoot = NGUITools.FindInParents<UIRoot>(mTrans.parent);
    }

    protected void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            // Stores the moment when holding starts to count as a drag, measured on NGUI's
            // real-time clock.
            mDragStartTime = RealTime.time + pressAndHoldDelay;
            mPressed = true;
        }
        else
        {
            mPressed = false;
            // Releasing before the delay cancels a pending start, so a short tap never drags.
            mStartingDrag = false;
        }
    }

    protected virtual void Update()
    {
        // Only flags the start; the drag itself begins in the next OnDrag, while a drag event and
        // its current touch are active.
        if (mPressed && !mDragging && mDragStartTime < RealTime.time) mStartingDrag = true;
    }

    protected virtual void StartDragging()
    {
        if (!mDragging)
        {
            // Without a container, or if it refuses, no drag begins; while the press is still
            // held, Update flags another attempt for the next OnDrag.
            mSourceContainer = NGUITools.FindInParents<UIDragContainer>(gameObject);
            if (mSourceContainer == null || !mSourceContainer.IsItemAbleDrag(this))
            {
                return;
            }

            if (cloneOnDrag)
            {
                // Clearing the press stops Update from flagging the original again while the clone
                // is dragged.
                mPressed = false;
                // The container may return its own object, null to ask for a default copy, or this
                // object itself (the base behavior) to drag the original without cloning.
                GameObject tCloneGO = mSourceContainer.OnDragItemCreated(this);
                if(tCloneGO == null)
                {
                    // The default copy is a sibling with the same local position, rotation and
                    // scale; its UIButtonColor default color is taken from this object's.
                    tCloneGO = NGUITools.AddChild(transform.parent.gameObject, gameObject);
                    tCloneGO.transform.localPosition = transform.localPosition;
                    tCloneGO.transform.localRotation = transform.localRotation;
                    tCloneGO.transform.localScale = transform.localScale;

                    UIButtonColor tButtonColor = tCloneGO.GetComponent<UIButtonColor>();
                    if (tButtonColor != null)
                    {
                        tButtonColor.defaultColor = GetComponent<UIButtonColor>().defaultColor;
                    }
                }
                else if(tCloneGO == gameObject)
                {
                    mDragging = true;

                    OnDragDropStart();
                    return;
                }

                // Re-target the touch event to the new object instead
                tCloneGO.transform.position = UICamera.currentTouch.pressedCam.ScreenToWorldPoint(UICamera.currentTouch.pos);


                // The clone gets the drag state directly: it is marked as dragging and started by
                // hand, so it skips the hold delay.
                UIDragCell tDragItem = tCloneGO.GetComponent<UIDragCell>();
                if (tDragItem == null)
                {
                    tDragItem = tCloneGO.AddComponent<UIDragCell>();
                }

                tDragItem.mSourceContainer = mSourceContainer;
                tDragItem.mDragging = true;
                tDragItem.mStartingDrag = false;
                tDragItem.Start();

                tDragItem.OnDragDropStart();

                // Pointing every touch field at the clone routes the following drag and release
                // events to it; the original then gets a release message so its press state is
                // cleared.
                UICamera.currentTouch.dragged = tCloneGO;
                UICamera.currentTouch.last = tCloneGO;
                UICamera.currentTouch.pressed = tCloneGO;
                UICamera.currentTouch.current = tCloneGO;
                gameObject.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                mDragging = true;
                OnDragDropStart();
            }
        }
    }

    protected void OnDrag(Vector2 delta)
    {
        // A disabled cell ignores drags, including a pending start.
        if (!enabled) return;

        if (mStartingDrag)
        {
            mStartingDrag = false;
            StartDragging();
            return;
        }

        if (!mDragging) return;
        // The delta is multiplied by the root's pixel size adjustment before moving; for example,
        // a 10 pixel move with adjustment 2 moves 20 local units.
        OnDragDropMove(delta * mRoot.pixelSizeAdjustment);
    }

    protected void OnDragEnd()
    {
        if (!enabled) return;
        // The object under the pointer at release is the drop surface, and it may be null.
        StopDragging(UICamera.hoveredObject);
    }

    /// <summary>
    /// Public so other code can end a drag. It does nothing unless a drag is active, so repeated
    /// calls release only once.
    /// </summary>
    public void StopDragging(GameObject go)
    {
        if (mDragging)
        {
            mDragging = false;
            OnDragDropRelease(go);
        }
    }

    protected virtual void OnDragDropStart()
    {
        // The scroll view is switched off so the drag moves only the cell; release switches it
        // back on.
        if (mDragScrollView != null) mDragScrollView.enabled = false;

        // Only the first of button, collider or 2D collider that exists is switched off, and
        // release restores the same one, so the hovered object at release can be what lies beneath
        // the cell.
        if (mButton != null)
        {
            mButton.isEnabled = false;
        }
        else if (mCollider != null)
        {
            mCollider.enabled = false;
        }
        else if (mCollider2D != null)
        {
            mCollider2D.enabled = false;
        }

        if (mSourceContainer.parentOnDrag != null)
        {
            // Moves the cell under the container's drag parent, if one is set; this method does
            // not move it back.
            mTrans.parent = mSourceContainer.parentOnDrag;
        }
        // Position tweens and springs are stopped so they don't move the cell while it follows the
        // pointer.
        var tPositionTween = GetComponent<TweenPosition>();
        if(tPositionTween != null)
        {
            tPositionTween.enabled = false;
        }
        var tSpingPosition = GetComponent<SpringPosition>();
        if(tSpingPosition != null)
        {
            tSpingPosition.enabled = false;
        }
        mSourceContainer.OnDragItemStarted(this);
        // Tells NGUI that the hierarchy changed, so widgets pick up their panel after reparenting.
        NGUITools.MarkParentAsChanged(gameObject);
    }

    protected virtual void OnDragDropMove(Vector2 delta)
    {
        mTrans.localPosition += (Vector3)delta;
    }

    protected virtual void OnDragDropRelease(GameObject surface)
    {
        if (mButton != null)
        {
            mButton.isEnabled = true;
        }
        else if (mCollider != null)
        {
            mCollider.enabled = true;
        }
        else if (mCollider2D != null)
        {
            mCollider2D.enabled = true;
        }

        // Unity's object truth test treats a destroyed surface like a missing one.
        UIDragContainer tDestContainer = surface ? NGUITools.FindInParents<UIDragContainer>(surface) : null;
        UIDragCell tCell = null;
        //可能touch已经离开panel，需再次尝试寻找cell
        if(tDestContainer == null)
        {
            // Fallback search: among all containers under the root, the first with the same filter
            // that reports the cell inside wins. The base container always answers no, so only
            // subclasses can match here.
            UIDragContainer[] tList = mRoot.GetComponentsInChildren<UIDragContainer>();

            for (int i = 0; i < tList.Length; i++)
            {
                if (tList[i].filter == mSourceContainer.filter)
                {
                    if (tList[i].IsTouchInSide(this))
                    {
                        tDestContainer = tList[i];
                        tCell = tDestContainer.GetTouchInSideItem(this);
                        break;
                    }
                }
            }
        }
        else
        {
            // For a surface inside a container, the target cell is the surface itself if it
            // carries UIDragCell, otherwise null.
            tCell = surface.GetComponent<UIDragCell>();
        }
        // A drop on no container, or on one with another filter, is reported with a null
        // destination and a null cell.
        if (tDestContainer == null || tDestContainer.filter != mSourceContainer.filter)
        {
            mSourceContainer.OnDragItemEnded(this, null, null);
        }
        else
        {
            mSourceContainer.OnDragItemEnded(this, tDestContainer, tCell);
        }

        if (mDragScrollView != null) 
            mDragScrollView.enabled = true;
        NGUITools.MarkParentAsChanged(gameObject);
        OnDragDropEnd();
    }

    /// <summary>
    /// Subclass hook that runs last in a release.
    /// </summary>
    protected virtual void OnDragDropEnd()
    { }

    /// <summary>
    /// Coroutine that waits until the end of the frame before switching the scroll view back on.
    /// </summary>
    protected IEnumerator EnableDragScrollView()
    {
        yield return new WaitForEndOfFrame();
        if (mDragScrollView != null)
            mDragScrollView.enabled = true;
    }
}

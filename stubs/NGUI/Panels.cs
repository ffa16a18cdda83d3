// Stand-in for the NGUI library's panels, scroll views, progress bars, springs and tweens: clip
// regions and their offsets, drags that move a panel, and values animated frame by frame.
using UnityEngine;

public class UIPanel : UIRect
{
    /// <summary>Centre x, y and size w, h of the clip region in the panel's space.</summary>
    public Vector4 baseClipRegion = new Vector4(0f, 0f, 300f, 300f);
    public Vector2 clipOffset = Vector2.zero;
    public Vector2 clipSoftness = Vector2.zero;

    private float mAlpha = 1f;

    public override float alpha { get { return mAlpha; } set { mAlpha = value; } }

    public Transform cachedTransform { get { return transform; } }
    public GameObject cachedGameObject { get { return gameObject; } }

    public Vector2 GetViewSize() { return new Vector2(baseClipRegion.z, baseClipRegion.w); }

    public override Vector3[] worldCorners
    {
        get
        {
            float cx = baseClipRegion.x + clipOffset.x, cy = baseClipRegion.y + clipOffset.y;
            float hw = baseClipRegion.z * 0.5f, hh = baseClipRegion.w * 0.5f;
            return new Vector3[]
            {
                transform.TransformPoint(new Vector3(cx - hw, cy - hh)),
                transform.TransformPoint(new Vector3(cx - hw, cy + hh)),
                transform.TransformPoint(new Vector3(cx + hw, cy + hh)),
                transform.TransformPoint(new Vector3(cx + hw, cy - hh))
            };
        }
    }

    /// <summary>Whether the rectangle through these world corners overlaps the clip region.</summary>
    public bool IsVisible(Vector3 a, Vector3 b, Vector3 c, Vector3 d)
    {
        float cx = baseClipRegion.x + clipOffset.x, cy = baseClipRegion.y + clipOffset.y;
        float hw = baseClipRegion.z * 0.5f, hh = baseClipRegion.w * 0.5f;
        float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
        foreach (Vector3 corner in new Vector3[] { a, b, c, d })
        {
            Vector3 p = transform.InverseTransformPoint(corner);
            minX = Mathf.Min(minX, p.x); maxX = Mathf.Max(maxX, p.x);
            minY = Mathf.Min(minY, p.y); maxY = Mathf.Max(maxY, p.y);
        }
        return maxX >= cx - hw && minX <= cx + hw && maxY >= cy - hh && minY <= cy + hh;
    }

    public bool IsVisible(UIWidget w)
    {
        Vector3[] corners = w.worldCorners;
        return IsVisible(corners[0], corners[1], corners[2], corners[3]);
    }
}

/// <summary>
/// Moves its panel by the drags that reach it through UIDragScrollView. After a release the last
/// move carries on, halving each frame, then the view reports that it stopped.
/// </summary>
public class UIScrollView : MonoBehaviour
{
    public enum Movement
    {
        Horizontal,
        Vertical
    }

    public delegate void OnDragNotification();

    public Movement movement = Movement.Horizontal;
    public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
    public bool disableDragIfFits;
    public UIProgressBar horizontalScrollBar;
    public UIProgressBar verticalScrollBar;

    public OnDragNotification onDragStarted;
    public OnDragNotification onDragFinished;
    public OnDragNotification onMomentumMove;
    public OnDragNotification onStoppedMoving;

    private bool mPressed;
    private bool mDragStarted;
    private bool mMoving;
    private Vector3 mMomentum;

    public UIPanel panel { get { return GetComponent<UIPanel>(); } }

    public void Press(bool pressed)
    {
        mPressed = pressed;
        if (pressed)
        {
            mDragStarted = false;
            mMomentum = Vector3.zero;
            DisableSpring();
        }
        else if (mDragStarted)
        {
            mDragStarted = false;
            if (onDragFinished != null) onDragFinished();
            mMoving = true;
        }
    }

    /// <summary>A drag in screen pixels, turned into panel units along the allowed axis.</summary>
    public void Drag(Vector2 delta)
    {
        if (!mPressed) return;
        if (!mDragStarted)
        {
            mDragStarted = true;
            if (onDragStarted != null) onDragStarted();
        }
        UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
        Vector3 offset = (Vector3)delta * (root != null ? root.pixelSizeAdjustment : 1f);
        if (movement == Movement.Horizontal) offset.y = 0f;
        if (movement == Movement.Vertical) offset.x = 0f;
        mMomentum = offset;
        MoveRelative(offset);
    }

    private void MoveRelative(Vector3 offset)
    {
        panel.cachedTransform.localPosition += offset;
        Vector2 co = panel.clipOffset;
        co.x -= offset.x;
        co.y -= offset.y;
        panel.clipOffset = co;
    }

    public void DisableSpring()
    {
        SpringPanel sp = GetComponent<SpringPanel>();
        if (sp != null) sp.enabled = false;
    }

    /// <summary>No content bounds are kept here, so the bars keep the values they were given.</summary>
    public void UpdateScrollbars(bool recalculateBounds)
    {
    }

    private void Update()
    {
        if (!mMoving || mPressed) return;
        mMomentum *= 0.5f;
        if (mMomentum.magnitude > 0.5f)
        {
            MoveRelative(mMomentum);
            if (onMomentumMove != null) onMomentumMove();
        }
        else
        {
            mMoving = false;
            if (onStoppedMoving != null) onStoppedMoving();
        }
    }
}

/// <summary>Hands the presses and drags that reach its object on to a scroll view.</summary>
public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    private void OnPress(bool pressed)
    {
        if (enabled && scrollView != null) scrollView.Press(pressed);
    }

    private void OnDrag(Vector2 delta)
    {
        if (enabled && scrollView != null) scrollView.Drag(delta);
    }
}

public class UIWrapContent : MonoBehaviour
{
}

public class UIProgressBar : MonoBehaviour
{
    public Transform thumb;
    public UIWidget backgroundWidget;
    public UIWidget foregroundWidget;

    [SerializeField] private float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set { mValue = Mathf.Clamp01(value); }
    }

    /// <summary>Places the thumb at the value along the background (or foreground) width.</summary>
    public void ForceUpdate()
    {
        UIWidget bar = backgroundWidget != null ? backgroundWidget : foregroundWidget;
        if (thumb == null || bar == null) return;
        Vector3[] c = bar.worldCorners;
        thumb.position = c[0] + (c[3] - c[0]) * mValue + (c[1] - c[0]) * 0.5f;
    }
}

public class UISlider : UIProgressBar
{
}

/// <summary>Eases a panel toward a position each frame, its clip offset moving the opposite way.</summary>
public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    private Vector3 target;
    private float strength = 10f;
    public OnFinished onFinished;

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }

    private void Update()
    {
        UIPanel panel = GetComponent<UIPanel>();
        Vector3 before = transform.localPosition;
        Vector3 after = Spring.Step(before, target, strength);
        transform.localPosition = after;
        if (panel != null)
        {
            panel.clipOffset = new Vector2(panel.clipOffset.x - (after.x - before.x), panel.clipOffset.y - (after.y - before.y));
        }
        if (after == target)
        {
            enabled = false;
            if (onFinished != null) onFinished();
        }
    }
}

/// <summary>Eases a transform's local position toward a target each frame.</summary>
public class SpringPosition : MonoBehaviour
{
    private Vector3 target;
    private float strength = 10f;

    public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPosition sp = go.GetComponent<SpringPosition>();
        if (sp == null) sp = go.AddComponent<SpringPosition>();
        sp.target = pos;
        sp.strength = strength;
        sp.enabled = true;
        return sp;
    }

    private void Update()
    {
        transform.localPosition = Spring.Step(transform.localPosition, target, strength);
        if (transform.localPosition == target) enabled = false;
    }
}

internal static class Spring
{
    /// <summary>Covers strength × deltaTime of the remaining distance, landing when under 0.01.</summary>
    public static Vector3 Step(Vector3 from, Vector3 to, float strength)
    {
        Vector3 next = from + (to - from) * Mathf.Clamp01(strength * Time.deltaTime);
        return (to - next).magnitude < 0.01f ? to : next;
    }
}

/// <summary>Runs from 0 to 1 over duration seconds after a delay, once, then disables itself.</summary>
public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public float delay;

    private float mElapsed;

    public void PlayForward()
    {
        mElapsed = 0f;
        enabled = true;
    }

    private void Update()
    {
        mElapsed += Time.deltaTime;
        float factor = duration <= 0f ? 1f : Mathf.Clamp01((mElapsed - delay) / duration);
        if (mElapsed < delay) return;
        OnUpdate(factor);
        if (factor >= 1f) enabled = false;
    }

    protected abstract void OnUpdate(float factor);
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    /// <summary>The alpha of the widget or panel on this object.</summary>
    public float value
    {
        get { UIRect rect = GetComponent<UIRect>(); return rect != null ? rect.alpha : 1f; }
        set { UIRect rect = GetComponent<UIRect>(); if (rect != null) rect.alpha = value; }
    }

    protected override void OnUpdate(float factor) { value = Mathf.Lerp(from, to, factor); }
}

public class TweenPosition : UITweener
{
    protected override void OnUpdate(float factor) { }
}

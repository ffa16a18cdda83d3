// Stand-in for the NGUI library's input side: UICamera's touch state, buttons that change colour
// and sprite with their state, event listeners and real time. UICamera.Press, Drag and Release
// play the host's part: they send OnPress, OnDrag, OnDragEnd and OnClick as NGUI sends them.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public enum ClickNotification
    {
        None,
        Always
    }

    public class MouseOrTouch
    {
        public Vector2 pos;
        public Camera pressedCam;
        public GameObject current;
        public GameObject pressed;
        public GameObject dragged;
        public GameObject last;
        public ClickNotification clickNotification = ClickNotification.Always;
    }

    private static readonly List<UICamera> s_List = new List<UICamera>();

    public static GameObject hoveredObject;
    public static MouseOrTouch currentTouch = new MouseOrTouch();

    public static bool isOverUI { get { return hoveredObject != null; } }

    private void OnEnable() { s_List.Add(this); }
    private void OnDisable() { s_List.Remove(this); }

    /// <summary>A touch goes down on an object: it becomes hovered and pressed and gets OnPress(true).</summary>
    public static void Press(GameObject go, Vector2 screenPos)
    {
        currentTouch = new MouseOrTouch();
        currentTouch.pos = screenPos;
        s_List.RemoveAll(c => c == null);
        currentTouch.pressedCam = s_List.Count > 0 ? s_List[0].camera : null;
        currentTouch.pressed = currentTouch.current = currentTouch.last = go;
        hoveredObject = go;
        go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>The touch moves: the pressed object becomes the dragged one and gets OnDrag(delta).</summary>
    public static void Drag(Vector2 delta)
    {
        currentTouch.pos += delta;
        if (currentTouch.dragged == null) currentTouch.dragged = currentTouch.pressed;
        if (currentTouch.dragged != null) currentTouch.dragged.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// The touch lifts over an object (or none): OnDragEnd to the dragged object, OnPress(false) to
    /// the pressed one, and OnClick when it lifts where it went down and the click still counts.
    /// </summary>
    public static void Release(GameObject over)
    {
        hoveredObject = over;
        MouseOrTouch touch = currentTouch;
        if (touch.dragged != null) touch.dragged.SendMessage("OnDragEnd", null, SendMessageOptions.DontRequireReceiver);
        if (touch.pressed != null)
        {
            touch.pressed.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            if (over == touch.pressed && touch.clickNotification != ClickNotification.None)
            {
                touch.pressed.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
            }
        }
        touch.pressed = touch.dragged = null;
    }
}

public static class RealTime
{
    public static float time { get { return Time.realtimeSinceStartup; } }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);

    public VoidDelegate onClick;

    private void OnClick()
    {
        if (onClick != null) onClick(gameObject);
    }

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }
}

/// <summary>Tints the target's widget for each state: normal, hover, pressed, disabled.</summary>
public class UIButtonColor : MonoBehaviour
{
    public enum State
    {
        Normal,
        Hover,
        Pressed,
        Disabled
    }

    protected GameObject tweenTarget;
    public Color hover = new Color(0.88f, 0.88f, 0.88f, 1f);
    public Color pressed = new Color(0.72f, 0.72f, 0.72f, 1f);
    public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);
    public float duration = 0.2f;

    protected Color mDefaultColor = Color.white;
    protected State mState = State.Normal;
    protected UIWidget mWidget;
    private bool mInitDone;

    public Color defaultColor
    {
        get { Init(); return mDefaultColor; }
        set { Init(); mDefaultColor = value; }
    }

    public virtual bool isEnabled
    {
        get { return enabled; }
        set { enabled = value; }
    }

    private void Init()
    {
        if (!mInitDone)
        {
            mInitDone = true;
            OnInit();
        }
    }

    protected virtual void OnInit()
    {
        if (tweenTarget == null) tweenTarget = gameObject;
        mWidget = tweenTarget.GetComponent<UIWidget>();
        if (mWidget != null) mDefaultColor = mWidget.color;
    }

    private void Start() { Init(); }

    protected virtual void OnPress(bool isPressed)
    {
        if (!isEnabled) return;
        if (isPressed) SetState(State.Pressed, false);
        else SetState(UICamera.hoveredObject == gameObject ? State.Hover : State.Normal, false);
    }

    public virtual void SetState(State state, bool instant)
    {
        Init();
        mState = state;
        if (mWidget == null) return;
        switch (state)
        {
            case State.Hover: mWidget.color = hover; break;
            case State.Pressed: mWidget.color = pressed; break;
            case State.Disabled: mWidget.color = disabledColor; break;
            default: mWidget.color = mDefaultColor; break;
        }
    }
}

/// <summary>A button: a collider that can be switched off, and a sprite name for each state.</summary>
public class UIButton : UIButtonColor
{
    [SerializeField] private string mNormalSprite;
    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;

    protected UISprite mSprite;

    public string normalSprite
    {
        get { return mNormalSprite; }
        set
        {
            mNormalSprite = value;
            if (mSprite != null && mState == State.Normal) mSprite.spriteName = value;
        }
    }

    public override bool isEnabled
    {
        get
        {
            Collider c = GetComponent<Collider>();
            return enabled && (c == null || c.enabled);
        }
        set
        {
            Collider c = GetComponent<Collider>();
            if (c != null) c.enabled = value;
            else enabled = value;
            SetState(value ? State.Normal : State.Disabled, false);
        }
    }

    protected override void OnInit()
    {
        base.OnInit();
        mSprite = tweenTarget.GetComponent<UISprite>();
        if (string.IsNullOrEmpty(mNormalSprite) && mSprite != null) mNormalSprite = mSprite.spriteName;
    }

    public override void SetState(State state, bool immediate)
    {
        base.SetState(state, immediate);
        if (mSprite == null) return;
        string name = state == State.Hover ? hoverSprite : state == State.Pressed ? pressedSprite : state == State.Disabled ? disabledSprite : mNormalSprite;
        mSprite.spriteName = string.IsNullOrEmpty(name) ? mNormalSprite : name;
    }
}

// Stand-in for the NGUI library's widgets (UIRect, UIWidget, UISprite, UIAtlas, UILabel): the
// geometry and state the project reads and writes, with nothing drawn. Labels measure text with a
// plain fixed-advance font: every character is half the font size wide.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }

    /// <summary>Bottom-left, top-left, top-right, bottom-right, in world space.</summary>
    public abstract Vector3[] worldCorners { get; }
}

public class UIWidget : UIRect
{
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight
    }

    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected int mDepth;

    public bool autoResizeBoxCollider;

    public int width
    {
        get { return mWidth; }
        set { if (mWidth != value) { mWidth = value; OnResize(); } }
    }

    public int height
    {
        get { return mHeight; }
        set { if (mHeight != value) { mHeight = value; OnResize(); } }
    }

    public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
    public Color color { get { return mColor; } set { mColor = value; } }
    public int depth { get { return mDepth; } set { mDepth = value; } }

    public override float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }

    /// <summary>Where the pivot sits in the rectangle: (0, 0) bottom-left to (1, 1) top-right.</summary>
    public Vector2 pivotOffset
    {
        get
        {
            int p = (int)mPivot;
            return new Vector2(p % 3 * 0.5f, 1f - p / 3 * 0.5f);
        }
    }

    public override Vector3[] worldCorners
    {
        get
        {
            Vector2 po = pivotOffset;
            float x0 = -po.x * mWidth, y0 = -po.y * mHeight;
            float x1 = x0 + mWidth, y1 = y0 + mHeight;
            Transform t = transform;
            return new Vector3[]
            {
                t.TransformPoint(new Vector3(x0, y0)),
                t.TransformPoint(new Vector3(x0, y1)),
                t.TransformPoint(new Vector3(x1, y1)),
                t.TransformPoint(new Vector3(x1, y0))
            };
        }
    }

    /// <summary>Nothing is drawn here, so there is no geometry to rebuild.</summary>
    public void MarkAsChanged() { }

    /// <summary>
    /// Fits the widget to the target's rectangle (a widget's corners, or the whole screen for a UI
    /// Root), moved in by the given amounts from its left, bottom, right and top edges.
    /// </summary>
    public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
    {
        Vector3[] corners;
        UIRoot root = go.GetComponent<UIRoot>();
        UIRect rect = go.GetComponent<UIRect>();
        if (root != null)
        {
            corners = root.screenCorners;
        }
        else if (rect != null)
        {
            corners = rect.worldCorners;
        }
        else
        {
            return;
        }
        Transform parent = transform.parent;
        Vector3 bl = parent == null ? corners[0] : parent.InverseTransformPoint(corners[0]);
        Vector3 tr = parent == null ? corners[2] : parent.InverseTransformPoint(corners[2]);
        bl += new Vector3(left, bottom);
        tr += new Vector3(right, top);
        Vector3 scale = transform.localScale;
        width = Mathf.RoundToInt((tr.x - bl.x) / scale.x);
        height = Mathf.RoundToInt((tr.y - bl.y) / scale.y);
        Vector2 po = pivotOffset;
        transform.localPosition = new Vector3(bl.x + po.x * (tr.x - bl.x), bl.y + po.y * (tr.y - bl.y), transform.localPosition.z);
    }

    /// <summary>Keeps a box collider covering the rectangle when autoResizeBoxCollider is set.</summary>
    protected virtual void OnResize()
    {
        BoxCollider box = GetComponent<BoxCollider>();
        if (autoResizeBoxCollider && box != null)
        {
            Vector2 po = pivotOffset;
            box.size = new Vector3(mWidth, mHeight, box.size.z);
            box.center = new Vector3((0.5f - po.x) * mWidth, (0.5f - po.y) * mHeight, box.center.z);
        }
    }
}

public class UISpriteData
{
    public string name = "Sprite";
    public int width;
    public int height;
    public int borderLeft;
    public int borderRight;
    public int borderTop;
    public int borderBottom;
}

public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    public UISpriteData GetSprite(string name)
    {
        return spriteList.Find(s => s.name == name);
    }
}

public class UISprite : UIWidget
{
    public UIAtlas atlas;
    public string spriteName;

    private UISpriteData data { get { return atlas == null ? null : atlas.GetSprite(spriteName); } }

    /// <summary>Left, bottom, right and top border of the sprite in the atlas.</summary>
    public Vector4 border
    {
        get
        {
            UISpriteData d = data;
            return d == null ? Vector4.zero : new Vector4(d.borderLeft, d.borderBottom, d.borderRight, d.borderTop);
        }
    }

    /// <summary>Sizes the widget to the sprite's size in the atlas.</summary>
    public void MakePixelPerfect()
    {
        UISpriteData d = data;
        if (d != null)
        {
            width = d.width;
            height = d.height;
        }
    }
}

public class UILabel : UIWidget
{
    public enum Overflow
    {
        ShrinkContent,
        ResizeFreely,
        ResizeHeight
    }

    [SerializeField] private string mText = string.Empty;
    [SerializeField] private int mFontSize = 16;
    [SerializeField] private Overflow mOverflow = Overflow.ShrinkContent;

    public int spacingY;
    public bool IsGray;

    public Vector2 printedSize { get; private set; }

    public string text
    {
        get { return mText; }
        set { mText = value ?? string.Empty; ProcessText(); }
    }

    public int fontSize
    {
        get { return mFontSize; }
        set { mFontSize = value; ProcessText(); }
    }

    public Overflow overflowMethod
    {
        get { return mOverflow; }
        set { mOverflow = value; ProcessText(); }
    }

    /// <summary>A freely resizing label keeps a width or height set on it until its text, font
    /// or overflow next changes.</summary>
    protected override void OnResize()
    {
        base.OnResize();
        if (mOverflow != Overflow.ResizeFreely) ProcessText();
    }

    /// <summary>
    /// Lays the text out in lines (wrapped at the width unless the label resizes freely), sets
    /// printedSize, and resizes the widget as the overflow method asks.
    /// </summary>
    private void ProcessText()
    {
        float advance = mFontSize * 0.5f;
        string plain = Regex.Replace(mText, @"\[([0-9a-fA-F]{6}|-)\]", string.Empty);
        int perLine = mOverflow == Overflow.ResizeFreely ? int.MaxValue : System.Math.Max(1, (int)(mWidth / advance));
        int lines = 0, longest = 0;
        foreach (string line in plain.Split('\n'))
        {
            int wraps = line.Length == 0 ? 1 : (line.Length + perLine - 1) / perLine;
            lines += wraps;
            longest = System.Math.Max(longest, System.Math.Min(line.Length, perLine));
        }
        float w = longest * advance;
        float h = lines * mFontSize + (lines - 1) * spacingY;
        if (mOverflow == Overflow.ResizeFreely)
        {
            mWidth = Mathf.RoundToInt(Mathf.Max(w, 2f));
            mHeight = Mathf.RoundToInt(Mathf.Max(h, 2f));
        }
        else if (mOverflow == Overflow.ResizeHeight)
        {
            mHeight = Mathf.RoundToInt(Mathf.Max(h, 2f));
        }
        else
        {
            w = Mathf.Min(w, mWidth);
            h = Mathf.Min(h, mHeight);
        }
        printedSize = new Vector2(w, h);
    }
}

// Stand-in for the NGUI library's root and tools: UIRoot scaling the UI to the screen, and
// NGUITools making the root with its camera, adding children and searching parents.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public enum Scaling
    {
        Flexible,
        ConstrainedOnMobiles
    }

    [SerializeField] private Scaling mScalingStyle = Scaling.Flexible;
    [SerializeField] private int mManualWidth = 1280;
    [SerializeField] private int mManualHeight = 720;

    public Scaling scalingStyle { get { return mScalingStyle; } set { mScalingStyle = value; UpdateScale(); } }
    public int manualWidth { get { return mManualWidth; } set { mManualWidth = value; UpdateScale(); } }
    public int manualHeight { get { return mManualHeight; } set { mManualHeight = value; UpdateScale(); } }

    /// <summary>
    /// UI units across the screen's height: the manual height when constrained (this stand-in
    /// plays a mobile device), the screen's own height when flexible.
    /// </summary>
    public int activeHeight
    {
        get { return scalingStyle == Scaling.Flexible ? Screen.height : manualHeight; }
    }

    /// <summary>UI units per screen pixel.</summary>
    public float pixelSizeAdjustment
    {
        get { return (float)activeHeight / Screen.height; }
    }

    /// <summary>The screen's corners in world space: activeHeight units high around the root.</summary>
    public Vector3[] screenCorners
    {
        get
        {
            float hh = activeHeight * 0.5f, hw = hh * Screen.width / Screen.height;
            return new Vector3[]
            {
                transform.TransformPoint(new Vector3(-hw, -hh)),
                transform.TransformPoint(new Vector3(-hw, hh)),
                transform.TransformPoint(new Vector3(hw, hh)),
                transform.TransformPoint(new Vector3(hw, -hh))
            };
        }
    }

    private void Awake() { UpdateScale(); }
    private void Update() { UpdateScale(); }

    /// <summary>Scales the root so activeHeight units span two world units, the camera's view.</summary>
    private void UpdateScale()
    {
        float s = 2f / activeHeight;
        transform.localScale = new Vector3(s, s, s);
    }
}

public static class NGUITools
{
    /// <summary>
    /// Makes "UI Root" (UIRoot and UIPanel) with a child "Camera": orthographic size 1, carrying
    /// UICamera, so the root's two world units of height fill the view.
    /// </summary>
    public static UIPanel CreateUI(bool advanced3D)
    {
        GameObject root = new GameObject("UI Root");
        root.AddComponent<UIRoot>();
        UIPanel panel = root.AddComponent<UIPanel>();
        GameObject camGo = AddChild(root);
        camGo.name = "Camera";
        Camera cam = camGo.AddComponent<Camera>();
        cam.orthographicSize = 1f;
        camGo.AddComponent<UICamera>();
        return panel;
    }

    /// <summary>Sets the active state of each direct child of go.</summary>
    public static void SetActiveChildren(GameObject go, bool state)
    {
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; i++) t.GetChild(i).gameObject.SetActive(state);
    }

    public static GameObject AddChild(GameObject parent)
    {
        GameObject go = new GameObject("GameObject");
        Attach(parent, go);
        return go;
    }

    /// <summary>A copy of the prefab under the parent, at the parent's origin.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab);
        go.name = prefab.name;
        Attach(parent, go);
        return go;
    }

    private static void Attach(GameObject parent, GameObject go)
    {
        if (parent != null)
        {
            go.transform.parent = parent.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
        }
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        return go == null ? null : go.GetComponentInParent<T>();
    }

    public static T FindInParents<T>(Transform trans) where T : Component
    {
        return trans == null ? null : trans.GetComponentInParent<T>();
    }

    /// <summary>Widgets find their panel on demand here, so a new parent needs no bookkeeping.</summary>
    public static void MarkParentAsChanged(GameObject go)
    {
    }
}

/*
 * Caches in static fields the UI camera's world-space corners and how the screen, measured in
 * UI-root units, compares with the root's manual size. Initial must run before these are read;
 * until then the scales stay 1.
 */
using UnityEngine;

public class AdapterInfo {

    public static Vector3 _bottomLeft;
    public static Vector3 _topRight;

    public static int _designedHalfWidth = 360;
    public static int _designedHalfHeight = 640;

    public static int _realScreenWidth;
    public static int _realScreenHeight;

    public static int _manualWidth;
    public static int _manualHeight;

    public static float _scaleWidth = 1;
    public static float _scaleHeight = 1;
    public static float _activeScale = 1;

    public static void Initial(GameObject uiRoot)
    {
        //获取UICamera
        UICamera cam = uiRoot.GetComponentInChildren<UICamera>();

		//转成世界坐标
        _bottomLeft = cam.camera.ViewportToWorldPoint(new Vector3(0, 0));
        _topRight = cam.camera.ViewportToWorldPoint(new Vector3(1, 1));
        UIRoot uiRootScript = uiRoot.GetComponent<UIRoot>();

        // Converts pixels to UI units. For example, an activeHeight of 1280 on a 640-pixel screen
        // gives 2.0, so a 360-pixel width becomes 720.
        _activeScale = 1.0f * uiRootScript.activeHeight / Screen.height;

        _realScreenWidth = Mathf.RoundToInt(Screen.width * _activeScale);
        _realScreenHeight = Mathf.RoundToInt(Screen.height * _activeScale);

        // With a manualWidth of 720, that example gives 1.0.
        _scaleWidth = (float)_realScreenWidth / uiRootScript.manualWidth;
        _scaleHeight = (float)_realScreenHeight / uiRootScript.manualHeight;

        _manualWidth = uiRootScript.manualWidth;
        _manualHeight = uiRootScript.manualHeight;
    }
}

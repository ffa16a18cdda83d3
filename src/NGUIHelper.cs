/*
 * Static helpers around NGUI: they create the UI root scaled for a 720 by 1280 design, read touch
 * or mouse input, and convert positions from the main camera's world space to the UI camera's.
 * InitNGUI must run first, since the conversion methods read the uiCamera it stores.
 */
using UnityEngine;
using System;


public class NGUIHelper
{
    public static int _designedWidth = 720;
    public static int _designedHeight = 1280;

    public static CallFuncString _playsound = null;
    
    public static GameObject uiRoot;
    public static GameObject UIParent;
    public static GameObject OtherParent;
    public static UICamera uiCamera;
    
    public static void InitNGUI()
    {
        NGUITools.CreateUI(false);
        uiRoot = GameObject.Find("UI Root");
        UnityEngine.Object.DontDestroyOnLoad(uiRoot);
        UIRoot piRoot = (uiRoot.GetComponent("UIRoot") as UIRoot);
        if(piRoot)
        {
            // ConstrainedOnMobiles fits the designed 720 by 1280 size on mobile devices.
            piRoot.scalingStyle = UIRoot.Scaling.ConstrainedOnMobiles;
            piRoot.manualWidth = _designedWidth;
            piRoot.manualHeight = _designedHeight;
        }
        uiCamera = uiRoot.GetComponentInChildren<UICamera>();
        // Two empty children of the root act as containers named UI Parent and Other Parent.
        UIParent = NGUITools.AddChild(uiRoot);
        UIParent.name = "UI Parent";
        OtherParent = NGUITools.AddChild(uiRoot);
        OtherParent.name = "Other Parent";
        AdapterInfo.Initial(uiRoot);
    }

    /// <summary>
    /// 获取触摸点的坐标
    /// </summary>
    /// <returns></returns>
    public static Vector2 GetTouchPosition()
    {
        if (Input.touchCount > 0)
        {
            // On touch devices the first touch is used; otherwise the mouse position is used, with
            // its z dropped.
            return Input.GetTouch(0).position;
        }
        else
        {
            return Input.mousePosition;
        }
    }

    /// <summary>
    /// 触碰的地方是否为UI控件上
    /// </summary>
    /// <returns></returns>
    public static bool IsOverUI()
    {
        return UICamera.isOverUI;
    }

    /// <summary>
    /// 获取对象自身中心点的坐标
    /// </summary>
    /// <param name="tf"></param>
    /// <param name="positionOffset">坐标偏移量</param>
    /// <returns></returns>
    public static Vector3 GetCenter(Transform tf, Vector3 positionOffset)
    {
        UIWidget widget = tf.GetComponent<UIWidget>();
        if (widget != null)
        {
            // pivotOffset runs from 0 to 1 on each axis; a bottom-left pivot (0,0) gives
            // (0.5,0.5), a move of half the width and half the height to the centre, while a
            // centred pivot gives zero.
            Vector2 widgetOffsetToCenter = widget.pivotOffset;
            Vector2 maximumOffset = new Vector2(0.5f, 0.5f);
            widgetOffsetToCenter = maximumOffset - widgetOffsetToCenter;
            return GetPosition(tf, new Vector3(widget.width * widgetOffsetToCenter.x, widget.height * widgetOffsetToCenter.y) + positionOffset);
        }
        else
        {
            // Objects without a widget are treated as 3D objects and mapped into UI space.
            return GetPositionUnityToNGUI(GetPosition(tf, positionOffset));
        }
    }

    /// <summary>
    /// 获取对象经过偏移后的位置，并且不影响对象本身的坐标
    /// </summary>
    /// <param name="tf"></param>
    /// <param name="offset"></param>
    /// <returns></returns>
    public static Vector3 GetPosition(Transform tf, Vector3 offset)
    {
        // Shifts the local position for a moment to read the resulting world position, then
        // restores it, so the offset is given in the parent's space.
        Vector3 old = tf.localPosition;
        tf.localPosition = old + offset;
        Vector3 result = tf.position;
        tf.localPosition = old;
        return result;
    }

    /// <summary>
    /// 在UnityEngine 和 NGUI 之间转换
    /// Unity 坐标转 NGUI
    /// 即: UnityEngine 控件 在屏幕上的投影 纹理 转换为 NGUI 图形坐标
    /// </summary>
    /// <param name="tf">sprite3D</param>
    /// <returns>NGUI 图形 坐标</returns>
    public static Vector3 GetPositionUnityToNGUI(Transform tf)
    {
        Vector3 ScreenPos = Camera.main.WorldToScreenPoint(tf.position);
        // ScreenToWorldPoint reads z as distance from the camera, so zero puts the result on the
        // UI camera's own plane.
        ScreenPos.z = 0;
        return uiCamera.camera.ScreenToWorldPoint(ScreenPos);
    }

    /// <summary>
    /// 在UnityEngine 和 NGUI 之间转换
    /// Unity 坐标转 NGUI
    /// 即: UnityEngine 控件 在屏幕上的投影 纹理 转换为 NGUI 图形坐标
    /// </summary>
    public static Vector3 GetPositionUnityToNGUI(Vector3 pos, Camera gameCamera = null, UICamera nguiCamera = null)
    {

        // Null cameras fall back to Camera.main and to the stored uiCamera.
        if (gameCamera == null)
        {
            gameCamera = Camera.main;
        }
        if (nguiCamera == null)
        {
            nguiCamera = uiCamera;
        }
        Vector3 ScreenPos = gameCamera.WorldToScreenPoint(pos);
        ScreenPos.z = 0;
        return nguiCamera.camera.ScreenToWorldPoint(ScreenPos);
    }
    
}

/*
 * Polls Application.internetReachability. Initial records a baseline; each Update compares against
 * it and, on a change, stores the new value and calls onNetStateChange with the old and new
 * states.
 */
using UnityEngine;
/// <summary>
/// 网络状态
/// </summary>
public class WxNetState {
    public static OnNetStateChange onNetStateChange;
    //相同类型一样，不同类型则不同
    public static NetworkReachability networkReachability;
    public static void Initial()
    {
        networkReachability = Application.internetReachability;
    }
    public static void Update()
    {
        if (networkReachability != Application.internetReachability)
        {
            var before = networkReachability;
            networkReachability = Application.internetReachability; 
            if (onNetStateChange != null)
            {
                onNetStateChange(before, networkReachability);
            }
        }
    }
}

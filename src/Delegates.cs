/*
 * Callback signatures: one with no value, one with a bool, one with a string, one with an asset
 * bundle and its name, and one with reachability before and now.
 */
using UnityEngine;

public delegate void CallFuncVoid();
public delegate void CallFuncBool(bool value);
public delegate void CallFuncString(string value);
public delegate void CallFuncLoadAssetBundle(string name, AssetBundle bundle);
public delegate void Callback();
public delegate void OnNetStateChange(NetworkReachability before, NetworkReachability now);

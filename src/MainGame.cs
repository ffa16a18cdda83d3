/*
 * Starts the game by loading code from asset bundles at runtime and forwarding Unity's per-frame
 * and lifecycle messages to static methods found by reflection. Start sets up paths and the UI,
 * then loads the update bundle, whose UpdateCheckModule runs every frame until OnGameUpdateFinish
 * is called. The next Update then loads the game bundle, and from then on its WuXiaGame type
 * receives Update, OnGUI, pause, visibility and quit calls. Loaded bundles go into a shared
 * dictionary keyed by item name, and a failed load only sets the static error string.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Reflection;

public class MainGame : MonoBehaviour
{
    public static string LOCAL_RES_PATH;
    public static string PathURL;
    public static string _preErrorStr = string.Empty;
    public static string _errorStr = string.Empty;
    public static Messenger messenger = null;
    public static MainGame Instance = null;
    public static GameObject _go = null;
    public static Dictionary<string, AssetBundle> _assertBundles = new Dictionary<string, AssetBundle>();

    private MethodInfo _gameUpdateStart = null;
    private MethodInfo _gameUpdateUpdate = null;
    private MethodInfo _gameUpdateRelease = null;
    private MethodInfo _gameStart = null;
    private MethodInfo _gameUpdate = null;
    private MethodInfo _gameOnGUI = null;
    private MethodInfo _gameOnApplicationQuit = null;
    private MethodInfo _gameOnBecameInvisible = null;
    private MethodInfo _gameOnBecameVisible = null;
    private MethodInfo _gameOnAppPause = null;

    /// <summary>
    /// _isGameUpdating is true while the update module runs; _gameUpdateFinish is a one-shot flag
    /// that makes the next Update load the game bundle.
    /// </summary>
    private bool _isGameUpdating = false;
    private bool _gameUpdateFinish = false;

    private void Start()
    {
        // Init must run before DoStart, since loading reads LOCAL_RES_PATH and PathURL.
        Instance = this;
        Init();
        _go = this.gameObject;
        messenger = new Messenger();
        WxNetState.Initial();

        // Keeps this object, and with it the forwarded messages, alive across scene loads.
        DontDestroyOnLoad(this.gameObject);
        //初始化NGUI
        NGUIHelper.InitNGUI();
        UnityEngine.Camera.main.backgroundColor = Color.black;

        DoStart();
    }

    private void DoStart()
    {
        _isGameUpdating = true;
        this.LoadItem("GameUpdate", this.LoadGameUpdateDllFinish);
    }

    /// <summary>
    /// 初始化
    /// </summary>
    static void Init()
    {
        // persistentDataPath holds locally stored bundles, which DownLoadItem prefers; PathURL
        // points at the assets inside the APK through a jar URL.
        LOCAL_RES_PATH = UnityEngine.Application.persistentDataPath + "//";
        PathURL = "jar:file://" + UnityEngine.Application.dataPath + "!/assets/"; 

        UnityEngine.Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    /// <summary>
    /// 找对象
    /// </summary>
    /// <param name="tf"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public static GameObject FindChild(Transform tf, string name)
    {
        // Tries tf.Find first, then searches each child's subtree depth-first, returning the first
        // match or null.
        if (tf == null)
        { return null; }
        Transform result = tf.Find(name);
        if (result != null)
        { return result.gameObject; }
        for (int i = 0; i < tf.childCount; ++i)
        {
            GameObject go = MainGame.FindChild(tf.GetChild(i), name);
            if (go != null)
            { return go; }
        }
        return null;
    }
    
    /// <summary>
    /// 获取手机唯一标识
    /// </summary>
    /// <returns></returns>
    public static string GetDeviceUniqueIdentifier()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    private void LoadGameDllFinish(string name, AssetBundle bundle)
    {
        // The DLL is stored as a TextAsset, so its raw bytes can be loaded as an assembly.
        TextAsset item = (TextAsset)bundle.Load("WuXiaGame.dll", typeof(TextAsset));
        Assembly ass = Assembly.Load(item.bytes);
        if (ass != null)
        {
            Type t = ass.GetType("WuXiaGame");
            this._gameStart = t.GetMethod("Start");
            this._gameUpdate = t.GetMethod("Update");
            this._gameOnGUI = t.GetMethod("OnGUI");
            this._gameOnApplicationQuit = t.GetMethod("OnApplicationQuit");
            Type[] pauseArgs = new Type[] { typeof(bool) };
            this._gameOnBecameInvisible = t.GetMethod("OnBecameInvisible");
            this._gameOnBecameVisible = t.GetMethod("OnBecameVisible");
            // Looked up by its bool parameter type so OnApplicationPause can pass isPause through.
            this._gameOnAppPause = t.GetMethod("OnApplicationPause", pauseArgs);

            // SetDistributor gets a fixed string before Start runs; the methods are static, so
            // null is passed as the target.
            MethodInfo setDistributor = t.GetMethod("SetDistributor");
            setDistributor.Invoke(null, new object[] { "XinLangWeiBo" });
        }

        if (this._gameStart != null)
        { this._gameStart.Invoke(null, null); }
        bundle.Unload(true);
    }

    private void LoadGameUpdateDllFinish(string name, AssetBundle bundle)
    {
        TextAsset item = (TextAsset)bundle.Load("GameUpdate.dll", typeof(TextAsset));
        Assembly ass = Assembly.Load(item.bytes);
        if (ass != null)
        {
            Type t = ass.GetType("UpdateCheckModule");
            this._gameUpdateStart = t.GetMethod("Initial");
            this._gameUpdateUpdate = t.GetMethod("Update");
            this._gameUpdateRelease = t.GetMethod("Release");
        }

        if (this._gameUpdateStart != null)
        { this._gameUpdateStart.Invoke(null, null); }
        bundle.Unload(true);
    }

    public void LoadItem(string item, CallFuncLoadAssetBundle func)
    {
        StartCoroutine(DownLoadItem(item, func));
    }

    public void UnLoadItem(string item)
    {
        AssetBundle abobj = null;
        if (MainGame._assertBundles.ContainsKey(item))
        {
            MainGame._assertBundles.TryGetValue(item, out abobj);
            if (abobj != null)
            { abobj.Unload(true); }
            MainGame._assertBundles.Remove(item);
        }
    }

    /// <summary>
    /// Stops per-frame calls to the update module, runs its Release at most once, and sets the flag
    /// that makes the next Update load the game bundle.
    /// </summary>
    public void OnGameUpdateFinish()
    {
        this._isGameUpdating = false;
        this._gameUpdateFinish = true;
        this._gameUpdateStart = null;
        this._gameUpdateUpdate = null;
        if (this._gameUpdateRelease != null)
        {
            this._gameUpdateRelease.Invoke(null, null);
            this._gameUpdateRelease = null;
        }
    }

    /// <summary>
    /// 异步装载资源
    /// </summary>
    /// <param name="item"></param>
    /// <param name="func"></param>
    /// <returns></returns>
    private IEnumerator DownLoadItem(string item, CallFuncLoadAssetBundle func)
    {
        string key = item;
        // The jar path is the default, the editor uses the StreamingAssets folder, and a matching
        // file in persistentDataPath overrides both; for the item ui/main the local file is
        // ui_main.assetbundle.
        string resUrl = PathURL + key + ".assetbundle";

        string npath = item.Replace("/", "_");
        npath = npath.Replace("\\", "_");
        
        if (Application.isEditor) 
        {
            resUrl = "file:///" + Application.dataPath + "/StreamingAssets/" + key + ".assetbundle";
        }
        if (File.Exists(LOCAL_RES_PATH + npath + ".assetbundle"))
        {
            resUrl = "file:///" + LOCAL_RES_PATH + npath + ".assetbundle";
        }
        using (WWW www = new WWW(resUrl))
        {
            yield return www;
            // On failure the callback is not called and the error string names the URL.
            if (www == null || www.assetBundle == null)
            {
                MainGame._errorStr = "Load " + resUrl + " failed";
                yield break;
            }
            // Add throws if the key is already present, so an item must go through UnLoadItem
            // before it is loaded again.
            MainGame._assertBundles.Add(key, www.assetBundle);
            if (func != null)
            { func(key, www.assetBundle); }
        }
    }

    private void Update()
    {
        WxNetState.Update();

        // Only one branch runs per frame: the update module, the one-time game load, or the game's
        // Update.
        if (this._isGameUpdating)
        {
            if (this._gameUpdateUpdate != null)
            {
                this._gameUpdateUpdate.Invoke(null, null);
            }
        }
        else if (this._gameUpdateFinish)
        {
            this._gameUpdateFinish = false;
            this.LoadItem("Dlls", this.LoadGameDllFinish);
        }
        else if (this._gameUpdate != null)
        {
            this._gameUpdate.Invoke(null, null);
        }
    }

    private void OnApplicationQuit()
    {
        if (this._gameOnApplicationQuit != null)
        { this._gameOnApplicationQuit.Invoke(null, null); }
    }

    private void OnBecameInvisible()
    {
        if (this._gameOnBecameInvisible != null)
        { this._gameOnBecameInvisible.Invoke(null, null); }
    }

    private void OnBecameVisible()
    {
        if (this._gameOnBecameVisible != null)
        { this._gameOnBecameVisible.Invoke(null, null); }
    }

    private void OnApplicationPause(bool isPause)
    {
        if (this._gameOnAppPause != null)
        { this._gameOnAppPause.Invoke(null, new object[] { isPause }); }
    }

    private void OnGUI()
    {
        if (this._gameOnGUI != null)
        { this._gameOnGUI.Invoke(null, null); }
    }

}

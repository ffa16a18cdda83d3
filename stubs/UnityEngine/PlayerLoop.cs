// Stand-in for the Unity engine's player loop and its host-side state: the host (a test or the
// start program) runs frames with a given delta time and sets the screen, paths, reachability and
// input that the engine would read from the device.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> s_Roots = new List<GameObject>();
        internal static readonly List<Object> s_PendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static int s_Frame;

        /// <summary>
        /// One frame: time advances by deltaTime, pending Starts run, then Update on every enabled
        /// script of an active object, coroutines, OnGUI, end-of-frame coroutines and destruction.
        /// </summary>
        public static void RunFrame(float deltaTime)
        {
            s_Frame++;
            Time.deltaTime = deltaTime;
            // Unity smooths smoothDeltaTime over recent frames; here it is just the last delta
            // passed in.
            Time.smoothDeltaTime = deltaTime;
            // In Unity this is wall-clock time; here it only advances by the deltas given to
            // RunFrame.
            Time.realtimeSinceStartup += deltaTime;

            bool started = true;
            while (started)
            {
                started = false;
                foreach (MonoBehaviour mb in Behaviours())
                {
                    if (!mb.m_Started && mb.isActiveAndEnabled)
                    {
                        mb.m_Started = true;
                        started = true;
                        mb.Invoke("Start", null);
                    }
                }
            }
            Send("Update", null, true);
            ResumeCoroutines(false);
            Send("OnGUI", null, true);
            ResumeCoroutines(true);
            foreach (Object obj in s_PendingDestroy.ToArray()) Object.DestroyImmediate(obj);
            s_PendingDestroy.Clear();
            Input.EndFrame();
        }

        public static void RunFrames(int count, float deltaTime)
        {
            for (int i = 0; i < count; i++) RunFrame(deltaTime);
        }

        public static void Quit() { Send("OnApplicationQuit", null, false); }
        public static void Pause(bool paused) { Send("OnApplicationPause", paused, false); }
        public static void SetVisible(bool visible) { Send(visible ? "OnBecameVisible" : "OnBecameInvisible", null, false); }

        /// <summary>
        /// Drops the scene (its objects count as destroyed; no script is called) and puts the
        /// clock, device state and input back.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in s_Roots.ToArray()) go.Discard();
            s_Roots.Clear();
            s_PendingDestroy.Clear();
            s_Coroutines.Clear();
            s_Frame = 0;
            Time.deltaTime = Time.smoothDeltaTime = Time.realtimeSinceStartup = 0f;
            Screen.width = 1080;
            Screen.height = 1920;
            Application.isEditor = true;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Input.Clear();
            // Unity seeds Random differently at each start; here every Reset gives the same
            // sequence.
            Random.InitState(0);
        }

        private static void Send(string message, object arg, bool startedOnly)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.isActiveAndEnabled && (mb.m_Started || !startedOnly)) mb.Invoke(message, arg);
            }
        }

        private static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject root in s_Roots.ToArray()) Collect(root, list);
            return list;
        }

        private static void Collect(GameObject go, List<MonoBehaviour> list)
        {
            foreach (Component c in go.m_Components)
            {
                if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
            }
            foreach (Transform child in go.transform) Collect(child.gameObject, list);
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Owner == null || !co.m_Owner.gameObject.activeInHierarchy)
                {
                    s_Coroutines.Remove(co);
                }
                else if (co.Ready(endOfFrame))
                {
                    co.Resume();
                }
            }
        }
    }

    /// <summary>A running StartCoroutine: a stack of enumerators and what the top one waits for.</summary>
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour m_Owner;
        private readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        private object m_Wait;
        private int m_WaitFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }

        internal bool Done { get { return m_Stack.Count == 0; } }

        internal bool Ready(bool endOfFrame)
        {
            if (m_Wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || PlayerLoop.s_Frame <= m_WaitFrame) return false;
            if (m_Wait is WWW) return ((WWW)m_Wait).isDone;
            if (m_Wait is Coroutine) return ((Coroutine)m_Wait).Done;
            return true;
        }

        internal void Resume()
        {
            while (m_Stack.Count > 0)
            {
                IEnumerator top = m_Stack.Peek();
                if (!top.MoveNext())
                {
                    m_Stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator)
                {
                    m_Stack.Push((IEnumerator)top.Current);
                    continue;
                }
                m_Wait = top.Current;
                m_WaitFrame = PlayerLoop.s_Frame;
                return;
            }
            PlayerLoop.s_Coroutines.Remove(this);
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    public static class Time
    {
        public static float deltaTime;
        public static float smoothDeltaTime;
        public static float realtimeSinceStartup;
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public static string dataPath = string.Empty;
        public static string persistentDataPath = string.Empty;
        public static bool isEditor = true;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    public static class SystemInfo
    {
        /// <summary>Derived from this machine's name and user, so it is stable here and differs elsewhere.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] seed = System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName);
                return Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(seed)).ToLowerInvariant();
            }
        }
    }

    public enum TouchPhase
    {
        Began,
        Moved
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>The host sets touches and the mouse; buttons pressed this frame clear after it.</summary>
    public static class Input
    {
        private static readonly List<Touch> s_Touches = new List<Touch>();
        private static readonly bool[] s_MouseDown = new bool[3];

        public static Vector3 mousePosition;

        public static int touchCount { get { return s_Touches.Count; } }
        public static Touch GetTouch(int index) { return s_Touches[index]; }
        public static bool GetMouseButtonDown(int button) { return s_MouseDown[button]; }

        /// <summary>
        /// A touch stays, with the phase it was added with, until Reset. In Unity the touch list is
        /// refreshed every frame, so a Began touch lasts one frame.
        /// </summary>
        public static void AddTouch(Vector2 position, TouchPhase phase)
        {
            s_Touches.Add(new Touch { position = position, phase = phase });
        }

        public static void PressMouseButton(int button) { s_MouseDown[button] = true; }

        internal static void EndFrame() { Array.Clear(s_MouseDown, 0, s_MouseDown.Length); }

        internal static void Clear()
        {
            s_Touches.Clear();
            EndFrame();
            mousePosition = Vector3.zero;
        }
    }
}

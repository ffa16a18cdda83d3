// Stand-in for the Unity engine's scene objects: Object, GameObject, Component, Behaviour,
// MonoBehaviour and Transform, with the hierarchy, activation and component lifecycle the engine
// runs (Awake, OnEnable, OnDisable, OnDestroy; Start and Update come from PlayerLoop).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    /// <summary>Marks a non-public field that Instantiate copies like a public one.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public class Object
    {
        private string m_Name = string.Empty;
        internal bool m_Destroyed;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = ReferenceEquals(x, null) || x.m_Destroyed;
            bool yNull = ReferenceEquals(y, null) || y.m_Destroyed;
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object exists) { return exists != null; }

        public override bool Equals(object other) { return other is Object && this == (Object)other; }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>Destroys the object at the end of the current (or next) frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj != null) PlayerLoop.s_PendingDestroy.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go != null)
            {
                go.DestroyNow();
            }
            else if (obj is Component && obj != null)
            {
                ((Component)obj).DestroyNow();
            }
        }

        /// <summary>
        /// A deep copy of an object and its children: each component gets its public and
        /// [SerializeField] fields, and references into the copied tree point at the copies. The
        /// copy is a new root; Awake and OnEnable run on it when it is active.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            // CopyTree gives the copied root the original's name unchanged, while Unity appends
            // "(Clone)" to the name of the new root object.
            GameObject copy = CopyTree(original, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            }
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            if (copy.activeInHierarchy) Component.Propagate(copy, true);
            return copy;
        }

        private static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(original.name);
            copy.tag = original.tag;
            copy.SetActiveRaw(original.activeSelf);
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component c in original.m_Components)
            {
                if (c is Transform) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.Attach(copy);
                copy.m_Components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in original.transform)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.SetParentRaw(copy.transform);
                childCopy.transform.localPosition = child.localPosition;
                childCopy.transform.localRotation = child.localRotation;
                childCopy.transform.localScale = child.localScale;
            }
            return copy;
        }

        private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    object value = f.GetValue(from);
                    if (value is Array)
                    {
                        Array array = (Array)((Array)value).Clone();
                        for (int i = 0; i < array.Length; i++) array.SetValue(Remap(array.GetValue(i), map), i);
                        value = array;
                    }
                    else if (value is IList && value.GetType().IsGenericType)
                    {
                        IList list = (IList)Activator.CreateInstance(value.GetType());
                        foreach (object item in (IList)value) list.Add(Remap(item, map));
                        value = list;
                    }
                    f.SetValue(to, Remap(value, map));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object obj = value as Object;
            Object copy;
            return obj is object && map.TryGetValue(obj, out copy) ? copy : value;
        }

        /// <summary>There are no scene loads here, so every object already survives them.</summary>
        public static void DontDestroyOnLoad(Object target) { }
    }

    public class GameObject : Object
    {
        private bool m_Active = true;
        internal readonly List<Component> m_Components = new List<Component>();
        private readonly Transform m_Transform;

        /// <summary>
        /// Any string is accepted as a tag in this stub, whereas Unity throws when code assigns a
        /// tag that is not defined in the project's tag list.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.Attach(this);
            m_Components.Add(m_Transform);
            PlayerLoop.s_Roots.Add(this);
        }

        public Transform transform { get { return m_Transform; } }
        public bool activeSelf { get { return m_Active; } }
        public bool activeInHierarchy
        {
            get { return m_Active && !m_Destroyed && (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy); }
        }

        internal void SetActiveRaw(bool value) { m_Active = value; }

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            bool wasActive = activeInHierarchy;
            if (!value && wasActive) Component.Propagate(this, false);
            m_Active = value;
            if (value && activeInHierarchy) Component.Propagate(this, true);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.Attach(this);
            m_Components.Add(c);
            if (activeInHierarchy) c.Activate();
            return c;
        }

        public T GetComponent<T>() { return m_Transform.GetComponent<T>(); }
        public Component GetComponent(string type) { return m_Transform.GetComponent(type); }
        public T GetComponentInChildren<T>() { return m_Transform.GetComponentInChildren<T>(); }
        public T GetComponentInParent<T>() { return m_Transform.GetComponentInParent<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_Transform.GetComponentsInChildren<T>(includeInactive); }

        /// <summary>Calls the named method on every script of an active object, disabled ones too.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // The options argument is ignored, so when no script has the method nothing happens;
            // Unity with RequireReceiver logs an error that the message had no receiver.
            if (!activeInHierarchy) return;
            foreach (Component c in m_Components.ToArray())
            {
                if (c is MonoBehaviour && c != null) c.Invoke(methodName, value);
            }
        }

        /// <summary>Finds an active object by name.</summary>
        public static GameObject Find(string name)
        {
            // Names are compared whole against each object's name, so a path such as
            // "Parent/Child" finds nothing here, unlike Unity, which walks the hierarchy like a
            // path when the name contains a '/'.
            foreach (GameObject root in PlayerLoop.s_Roots.ToArray())
            {
                GameObject found = Find(root, name);
                if (found != null) return found;
            }
            return null;
        }

        private static GameObject Find(GameObject go, string name)
        {
            if (!go.activeSelf) return null;
            if (go.name == name) return go;
            foreach (Transform child in go.transform)
            {
                GameObject found = Find(child.gameObject, name);
                if (found != null) return found;
            }
            return null;
        }

        internal void DestroyNow()
        {
            if (m_Destroyed) return;
            if (activeInHierarchy) Component.Propagate(this, false);
            DestroyTree();
            m_Transform.SetParentRaw(null);
            PlayerLoop.s_Roots.Remove(this);
        }

        internal void Discard()
        {
            foreach (Transform child in m_Transform) child.gameObject.Discard();
            foreach (Component c in m_Components) c.m_Destroyed = true;
            m_Destroyed = true;
        }

        private void DestroyTree()
        {
            foreach (Transform child in m_Transform) child.gameObject.DestroyTree();
            foreach (Component c in m_Components.ToArray())
            {
                c.Invoke("OnDestroy", null);
                c.m_Destroyed = true;
            }
            m_Destroyed = true;
        }
    }

    public class Component : Object
    {
        private GameObject m_GameObject;
        internal bool m_Awake;

        internal void Attach(GameObject go) { m_GameObject = go; }

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }
        public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }

        public Collider collider { get { return GetComponent<Collider>(); } }
        public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }

        public T GetComponent<T>()
        {
            foreach (Component c in m_GameObject.m_Components)
            {
                if (c is T && c != null) return (T)(object)c;
            }
            return default(T);
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in m_GameObject.m_Components)
            {
                if (c.GetType().Name == type && c != null) return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_GameObject.m_Components)
            {
                if (c is T && c != null) list.Add((T)(object)c);
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>(false);
            return all.Length > 0 ? all[0] : default(T);
        }

        /// <summary>This object and its descendants depth first; inactive ones only on request.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            Collect(transform, includeInactive, list);
            return list.ToArray();
        }

        private static void Collect<T>(Transform t, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            list.AddRange(t.GetComponents<T>());
            foreach (Transform child in t) Collect(child, includeInactive, list);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                // Parents are searched whether their objects are active or not, whereas Unity's
                // GetComponentInParent without an include-inactive flag skips inactive objects.
                T c = t.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            m_GameObject.SendMessage(methodName, value, options);
        }

        /// <summary>Runs Awake once, then OnEnable if enabled: the object has just become active.</summary>
        internal virtual void Activate()
        {
            if (!m_Awake)
            {
                m_Awake = true;
                Invoke("Awake", null);
            }
        }

        internal virtual void Deactivate() { }

        /// <summary>Calls Activate or Deactivate on every component of a subtree that changes state;
        /// the caller checks the root, and children inactive by themselves are skipped.</summary>
        internal static void Propagate(GameObject go, bool active)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c == null) continue;
                if (active) c.Activate(); else c.Deactivate();
            }
            foreach (Transform child in go.transform)
            {
                if (child.gameObject.activeSelf) Propagate(child.gameObject, active);
            }
        }

        internal void DestroyNow()
        {
            if (m_Destroyed) return;
            if (gameObject.activeInHierarchy) Deactivate();
            Invoke("OnDestroy", null);
            m_Destroyed = true;
            m_GameObject.m_Components.Remove(this);
        }

        /// <summary>Calls an engine message by name on this script, private and inherited ones too.</summary>
        internal bool Invoke(string methodName, object arg)
        {
            MethodInfo m = FindMessage(GetType(), methodName, arg != null);
            if (m == null) return false;
            try
            {
                m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { arg });
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            return true;
        }

        private static readonly Dictionary<string, MethodInfo> s_Messages = new Dictionary<string, MethodInfo>();

        private static MethodInfo FindMessage(Type type, string methodName, bool withArg)
        {
            string key = type.FullName + ":" + methodName + ":" + withArg;
            MethodInfo found;
            if (s_Messages.TryGetValue(key, out found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(Component) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    int n = m.GetParameters().Length;
                    if (m.Name == methodName && (n == 0 || (n == 1 && withArg)))
                    {
                        found = m;
                        if (n == (withArg ? 1 : 0)) break;
                    }
                }
            }
            s_Messages[key] = found;
            return found;
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;
        internal bool m_Started;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (gameObject != null && gameObject.activeInHierarchy && m_Awake)
                {
                    Invoke(value ? "OnEnable" : "OnDisable", null);
                }
            }
        }

        public bool isActiveAndEnabled { get { return m_Enabled && !m_Destroyed && gameObject.activeInHierarchy; } }

        internal override void Activate()
        {
            base.Activate();
            if (m_Enabled && !m_Destroyed) Invoke("OnEnable", null);
        }

        internal override void Deactivate()
        {
            if (m_Enabled && m_Awake) Invoke("OnDisable", null);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // No activity check is made, so a coroutine starts even on an inactive object; Unity
            // refuses to start it and logs an error when the object is inactive.
            Coroutine co = new Coroutine(this, routine);
            PlayerLoop.s_Coroutines.Add(co);
            co.Resume();
            return co;
        }
    }

    public class Transform : Component, IEnumerable
    {
        private Transform m_Parent;
        private readonly List<Transform> m_Children = new List<Transform>();

        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return m_Parent; }
            set
            {
                // The world position, rotation and scale stay where they are.
                Vector3 p = position;
                Quaternion r = rotation;
                Vector3 s = lossyScale;
                bool wasActive = gameObject.activeInHierarchy;
                SetParentRaw(value);
                rotation = r;
                Vector3 ps = value == null ? Vector3.one : value.lossyScale;
                localScale = new Vector3(Divide(s.x, ps.x), Divide(s.y, ps.y), Divide(s.z, ps.z));
                position = p;
                if (gameObject.activeInHierarchy != wasActive) Propagate(gameObject, !wasActive);
            }
        }

        internal void SetParentRaw(Transform value)
        {
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            else PlayerLoop.s_Roots.Remove(gameObject);
            m_Parent = value;
            if (m_Parent != null) m_Parent.m_Children.Add(this);
            else if (!gameObject.m_Destroyed) PlayerLoop.s_Roots.Add(gameObject);
        }

        public int childCount { get { return m_Children.Count; } }
        public Transform GetChild(int index) { return m_Children[index]; }
        public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

        /// <summary>A direct child by name, or a path of names separated by '/'.</summary>
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in t.m_Children)
                {
                    if (child.name == part) { next = child; break; }
                }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public Transform FindChild(string name) { return Find(name); }

        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
            set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? localRotation : m_Parent.rotation * localRotation; }
            set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localRotation * Vector3.Scale(localScale, point) + localPosition;
            return m_Parent == null ? p : m_Parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = m_Parent == null ? point : m_Parent.InverseTransformPoint(point);
            p = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(Divide(p.x, localScale.x), Divide(p.y, localScale.y), Divide(p.z, localScale.z));
        }

        /// <summary>A flat axis (scale 0) maps everything to 0 instead of infinity.</summary>
        private static float Divide(float value, float scale) { return scale == 0f ? 0f : value / scale; }
    }
}

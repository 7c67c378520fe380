// Stand-in for the Unity engine (not the real engine): objects, components, the transform
// hierarchy and the MonoBehaviour life cycle, with only what the project's code calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_Destroyed;
        string m_Name = string.Empty;
        static int s_NextID;
        readonly int m_ID = ++s_NextID;

        public string name
        {
            get { return this is Component c && !ReferenceEquals(c.m_GameObject, null) ? c.m_GameObject.name : m_Name; }
            set { if (this is Component c && !ReferenceEquals(c.m_GameObject, null)) c.m_GameObject.name = value; else m_Name = value; }
        }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object u ? this == u : o == null && IsNull(this); }
        public override int GetHashCode() { return m_ID; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object o) { Destroy(o, 0f); }
        public static void Destroy(Object o, float t) { if (!IsNull(o)) EngineLoop.QueueDestroy(o, t); }
        public static void DestroyImmediate(Object o) { if (!IsNull(o)) EngineLoop.DestroyNow(o); }
        /// <summary>
        /// The body is empty in this stub, so it has no effect; in Unity the object is kept alive
        /// when a new scene is loaded.
        /// </summary>
        public static void DontDestroyOnLoad(Object o) { }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var o = Instantiate((Object)original, null);
            var t = o is GameObject g ? g.transform : (o as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return (T)o;
        }
        public static Object Instantiate(Object original) { return Instantiate(original, null); }

        static Object Instantiate(Object original, Transform parent)
        {
            if (original is GameObject g) return Cloner.Clone(g, parent);
            if (original is Component c)
            {
                var copy = Cloner.Clone(c.gameObject, parent);
                return copy.GetComponent(c.GetType());
            }
            var o = (Object)original.MemberwiseClone();
            o.m_Name = original.name + "(Clone)";
            return o;
        }

        internal virtual void OnDestroyed() { }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        /// <summary>Stand-in: prefabs loaded as assets live outside the scene and get no messages.</summary>
        internal bool m_IsAsset;
        /// <summary>
        /// Any int is accepted in this stub; Unity's layer setter rejects values outside 0 to 31
        /// with an error.
        /// </summary>
        public int layer;
        /// <summary>
        /// Any string is accepted in this stub, unlike Unity, which throws when the tag is not
        /// defined in the project.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            m_IsAsset = asset;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (!asset) EngineLoop.Register(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return m_Transform; } }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get { return m_ActiveSelf && !m_Destroyed && (m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy); }
        }
        internal bool InScene { get { return !m_IsAsset && !m_Destroyed; } }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            if (was != activeInHierarchy) EngineLoop.ActiveChanged(this, !was);
        }

        [Obsolete]
        public void SetActiveRecursively(bool state)
        {
            foreach (Transform c in m_Transform.m_Children.ToArray()) c.m_GameObject.SetActiveRecursively(state);
            SetActive(state);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return m_Transform;
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (m_Transform.GetType() == type) return m_Transform;
                var rt = (Transform)Activator.CreateInstance(type, true);
                rt.TakeOver(m_Transform);
                m_Transform = rt;
                m_Components[0] = rt;
                return rt;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var need in new[] { r.m_Type0, r.m_Type1 })
                    if (need != null && GetComponent(need) == null) AddComponent(need);
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            EngineLoop.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() { return m_Transform.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_Transform.GetComponent(type); }
        public T[] GetComponents<T>() { return m_Transform.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return m_Transform.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_Transform.GetComponentsInChildren<T>(includeInactive); }

        /// <summary>Finds an active object by name, or by a path such as "/Canvas/Root" from a root object.</summary>
        public static GameObject Find(string name)
        {
            if (name.IndexOf('/') >= 0)
            {
                var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var g in EngineLoop.Roots())
                {
                    if (g.name != parts[0] || !g.activeInHierarchy) continue;
                    var t = parts.Length == 1 ? g.transform : g.transform.Find(parts[1]);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (var g in EngineLoop.AllObjects())
                if (g.name == name && g.activeInHierarchy) return g;
            return null;
        }

        internal override void OnDestroyed()
        {
            foreach (var c in m_Components) c.m_Destroyed = true;
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.m_Transform; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

        public T GetComponent<T>()
        {
            foreach (var c in m_GameObject.m_Components) if (c is T t && !c.m_Destroyed) return t;
            return default(T);
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in m_GameObject.m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var r = new List<T>();
            foreach (var c in m_GameObject.m_Components) if (c is T t && !c.m_Destroyed) r.Add(t);
            return r.ToArray();
        }
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var a = GetComponentsInChildren<T>(includeInactive);
            return a.Length > 0 ? a[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var r = new List<T>();
            Collect(transform, includeInactive, r);
            return r.ToArray();
        }
        static void Collect<T>(Transform t, bool includeInactive, List<T> r)
        {
            if (!includeInactive && !t.m_GameObject.activeInHierarchy) return;
            r.AddRange(t.GetComponents<T>());
            foreach (var c in t.m_Children) Collect(c, includeInactive, r);
        }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                OnSetEnabled(value);
                if (this is MonoBehaviour mb && m_GameObject != null && m_GameObject.InScene && m_GameObject.activeInHierarchy)
                    EngineLoop.EnabledChanged(mb, value);
            }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject.activeInHierarchy; } }
        internal void SetEnabledSilently(bool v) { m_Enabled = v; }
        internal virtual void OnSetEnabled(bool on) { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_Started, m_OnEnableCalled;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return EngineLoop.StartCoroutine(this, routine);
        }
        public void StopAllCoroutines() { EngineLoop.StopCoroutines(this); }

        public void Invoke(string methodName, float time) { EngineLoop.AddInvoke(this, methodName, time); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done, m_EndOfFrame;
        internal float m_WaitUntil;
        internal int m_Frame;
        internal object m_WaitFor;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; internal set; }
        /// <summary>
        /// Only 0 or 1 is reported in this stub; Unity reports intermediate values while the
        /// operation runs.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal Type m_Type0, m_Type1;
        public RequireComponent(Type t) { m_Type0 = t; }
        public RequireComponent(Type t, Type t2) { m_Type0 = t; m_Type1 = t2; }
    }

    /// <summary>Copies a GameObject hierarchy the way Instantiate does: serialized fields copied, references inside the copy remapped.</summary>
    static class Cloner
    {
        internal static GameObject Clone(GameObject src, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(src, map);
            copy.name = src.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)pair.Value, map);
            if (parent != null) copy.transform.SetParent(parent, false);
            copy.m_ActiveSelf = false;
            copy.m_IsAsset = false;
            foreach (var g in Tree(copy)) { g.m_IsAsset = false; EngineLoop.Register(g); }
            copy.SetActive(src.m_ActiveSelf);
            return copy;
        }

        static IEnumerable<GameObject> Tree(GameObject g)
        {
            yield return g;
            foreach (var c in g.transform.m_Children)
                foreach (var d in Tree(c.m_GameObject)) yield return d;
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name, true);
            g.layer = src.layer;
            g.tag = src.tag;
            g.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = g;
            if (src.m_Transform.GetType() != typeof(Transform)) g.AddComponent(src.m_Transform.GetType());
            src.m_Transform.CopyTo(g.m_Transform);
            map[src.m_Transform] = g.m_Transform;
            for (int i = 1; i < src.m_Components.Count; i++)
            {
                var sc = src.m_Components[i];
                if (sc.m_Destroyed) continue;
                var c = (Component)Activator.CreateInstance(sc.GetType(), true);
                c.m_GameObject = g;
                g.m_Components.Add(c);
                map[sc] = c;
            }
            foreach (var ct in src.m_Transform.m_Children)
            {
                var cg = CopyTree(ct.m_GameObject, map);
                cg.m_Transform.m_Parent = g.m_Transform;
                g.m_Transform.m_Children.Add(cg.m_Transform);
            }
            return g;
        }

        /// <summary>Copies the fields the engine would serialize: public or [SerializeField], writable, of a serializable type.</summary>
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (var t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // [NonSerialized] is not checked, so a public field marked with it is still
                    // copied to the clone; Unity leaves such a field at its initial value.
                    if (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !Serializable(f.FieldType)) continue;
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            }
            if (src is Behaviour b) ((Behaviour)dst).SetEnabledSilently(b.enabled);
        }

        static bool Serializable(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || t.Assembly == typeof(Object).Assembly || t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return o != null && map.TryGetValue(o, out var m) ? m : v;
            if (v is IList list && v.GetType().IsGenericType && !(v is Array))
            {
                var l = (IList)Activator.CreateInstance(v.GetType());
                foreach (var e in list) l.Add(Remap(e, map));
                return l;
            }
            // A byte[] is returned as is, so the clone shares the array with the original; Unity's
            // Instantiate gives the clone its own copy.
            if (v is Array a && !(v is byte[]))
            {
                var n = (Array)a.Clone();
                for (int i = 0; i < n.Length; i++) n.SetValue(Remap(a.GetValue(i), map), i);
                return n;
            }
            // An instance of a [Serializable] class comes back as the same reference, so the
            // original and the clone share it; Unity copies such a field by value into the clone.
            return v;
        }
    }
}

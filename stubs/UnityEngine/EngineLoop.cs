// Stand-in for the Unity engine (not the real engine): the frame loop. EngineLoop is a stand-in-only
// entry for hosts and tests: Step runs one frame, Reset drops every object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_ToStart = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<Invocation> s_Invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> s_ToDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
        static float s_FixedLeft;

        class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float time;
        }

        /// <summary>Runs one frame: FixedUpdate and physics once per fixed step in deltaTime, Update, animators and
        /// nav agents, invokes, coroutines, LateUpdate, OnGUI, UI rebuilds, end of frame.</summary>
        public static void Step(float deltaTime)
        {
            Time.Advance(deltaTime);
            RunStarts();
            // Fixed steps are counted from the unscaled frame time, so FixedUpdate runs at the
            // same rate for any timeScale, even 0, with no cap on catch-up steps; Unity scales
            // fixed time by timeScale and limits it per frame with Time.maximumDeltaTime. With
            // timeScale 0.5 and 0.02-second frames, each frame here runs one step where Unity runs
            // one every other frame.
            for (s_FixedLeft += deltaTime; s_FixedLeft >= Time.fixedDeltaTime - 1e-6f; s_FixedLeft -= Time.fixedDeltaTime)
            {
                Send("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
            }
            RunStarts();
            Send("Update");
            Animator.UpdateAll(Time.deltaTime);
            AI.NavMeshAgent.UpdateAll(Time.deltaTime);
            RunInvokes();
            RunCoroutines(false);
            Send("LateUpdate");
            // OnGUI is called once per frame here; Unity calls it once per GUI event, with at
            // least a layout and a repaint pass each frame.
            Send("OnGUI");
            UI.Graphic.RebuildDirty();
            RunCoroutines(true);
            RunDestroys();
            Input.EndFrame();
        }

        /// <summary>Drops every object, coroutine and timer, and sets time and input back to the start.</summary>
        public static void Reset()
        {
            foreach (var g in Roots().ToArray())
                try { DestroyNow(g); } catch (Exception e) { Debug.LogException(e); }
            s_Objects.Clear();
            s_ToStart.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_ToDestroy.Clear();
            s_FixedLeft = 0;
            Time.ResetAll();
            Input.ResetAll();
            Application.ResetAll();
        }

        internal static IEnumerable<GameObject> AllObjects() { return s_Objects.ToArray(); }
        internal static IEnumerable<GameObject> Roots()
        {
            foreach (var g in s_Objects.ToArray()) if (g.transform.m_Parent == null) yield return g;
        }

        internal static void Register(GameObject g) { if (!s_Objects.Contains(g)) s_Objects.Add(g); }

        internal static MethodInfo FindMethod(Type type, string name, int args = 0)
        {
            var key = type.FullName + ":" + name + ":" + args;
            lock (s_Methods)
            {
                if (s_Methods.TryGetValue(key, out var m)) return m;
                for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (mi.Name == name && mi.GetParameters().Length == args) { m = mi; break; }
                    if (m != null) break;
                }
                s_Methods[key] = m;
                return m;
            }
        }

        internal static void Call(MonoBehaviour b, string message, params object[] args)
        {
            var m = FindMethod(b.GetType(), message, args.Length);
            if (m == null) return;
            try { m.Invoke(b, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        static void Send(string message)
        {
            foreach (var g in s_Objects.ToArray())
            {
                if (!g.InScene || !g.activeInHierarchy) continue;
                foreach (var c in g.m_Components.ToArray())
                    if (c is MonoBehaviour b && !b.m_Destroyed && b.m_Started && b.enabled && g.activeInHierarchy) Call(b, message);
            }
        }

        /// <summary>Sends a message with one argument to every active behaviour of one object (trigger and pointer messages).</summary>
        public static void SendMessage(GameObject g, string message, object arg)
        {
            foreach (var c in g.m_Components.ToArray())
                if (c is MonoBehaviour b && !b.m_Destroyed && b.isActiveAndEnabled) Call(b, message, arg);
        }

        static void RunStarts()
        {
            while (s_ToStart.Count > 0)
            {
                var list = s_ToStart.ToArray();
                s_ToStart.Clear();
                foreach (var b in list)
                {
                    if (b.m_Destroyed || b.m_Started) continue;
                    if (!b.isActiveAndEnabled) continue;
                    b.m_Started = true;
                    Call(b, "Start");
                }
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour b && c.m_GameObject.InScene && c.m_GameObject.activeInHierarchy) Wake(b);
        }

        static void Wake(MonoBehaviour b)
        {
            if (!b.m_Awoken)
            {
                b.m_Awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && !b.m_Destroyed && b.gameObject.activeInHierarchy) EnabledChanged(b, true);
        }

        internal static void EnabledChanged(MonoBehaviour b, bool on)
        {
            if (on == b.m_OnEnableCalled) return;
            b.m_OnEnableCalled = on;
            if (on)
            {
                if (!b.m_Started) s_ToStart.Add(b);
                Call(b, "OnEnable");
            }
            else Call(b, "OnDisable");
        }

        internal static void ActiveChanged(GameObject g, bool active)
        {
            if (!g.InScene) return;
            foreach (var c in g.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour b) || b.m_Destroyed) continue;
                if (active) { if (g.activeInHierarchy) Wake(b); }
                else
                {
                    if (b.m_OnEnableCalled) EnabledChanged(b, false);
                    StopCoroutines(b);
                }
            }
            foreach (var t in g.transform.m_Children.ToArray())
                if (t.m_GameObject.m_ActiveSelf) ActiveChanged(t.m_GameObject, active);
        }

        internal static void QueueDestroy(Object o, float t) { s_ToDestroy.Add(new KeyValuePair<Object, float>(o, Time.time + t)); }

        static void RunDestroys()
        {
            foreach (var p in s_ToDestroy.ToArray())
            {
                if (p.Value > Time.time) continue;
                s_ToDestroy.Remove(p);
                if (p.Key) DestroyNow(p.Key);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o is GameObject g)
            {
                if (g.InScene && g.activeInHierarchy) ActiveChanged(g, false);
                DestroyTree(g);
                if (g.transform.m_Parent != null) g.transform.m_Parent.m_Children.Remove(g.transform);
                g.transform.m_Parent = null;
            }
            else if (o is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour b)
                {
                    if (b.m_OnEnableCalled) EnabledChanged(b, false);
                    StopCoroutines(b);
                    if (b.m_Awoken) Call(b, "OnDestroy");
                }
                c.m_GameObject.m_Components.Remove(c);
                c.m_Destroyed = true;
            }
            else
            {
                o.m_Destroyed = true;
                o.OnDestroyed();
            }
        }

        static void DestroyTree(GameObject g)
        {
            if (g.m_Destroyed) return;
            foreach (var t in g.transform.m_Children.ToArray()) DestroyTree(t.m_GameObject);
            foreach (var c in g.m_Components.ToArray())
                if (c is MonoBehaviour b && b.m_Awoken && !b.m_Destroyed) { StopCoroutines(b); Call(b, "OnDestroy"); }
            g.m_Destroyed = true;
            g.OnDestroyed();
            s_Objects.Remove(g);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { m_Owner = owner };
            co.m_Stack.Push(routine);
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in s_Coroutines)
                if (co.m_Owner == (object)owner) co.m_Done = true;
        }

        static void Advance(Coroutine co)
        {
            while (!co.m_Done && co.m_Stack.Count > 0)
            {
                var top = co.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.m_Done = true; break; }
                if (co.m_Done) break;
                if (!moved) { co.m_Stack.Pop(); continue; }
                var y = top.Current;
                co.m_Frame = Time.frameCount;
                if (y is IEnumerator nested) { co.m_Stack.Push(nested); continue; }
                if (y is WaitForSeconds w) co.m_WaitUntil = Time.time + w.m_Seconds;
                else if (y is WaitForEndOfFrame) co.m_EndOfFrame = true;
                else if (y is Coroutine || y is AsyncOperation) co.m_WaitFor = y;
                return;
            }
            co.m_Done = true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in s_Coroutines.ToArray())
            {
                if (co.m_Done) { s_Coroutines.Remove(co); continue; }
                if (endOfFrame != co.m_EndOfFrame) continue;
                if (!endOfFrame)
                {
                    if (co.m_Frame >= Time.frameCount || Time.time < co.m_WaitUntil) continue;
                    if (co.m_WaitFor is Coroutine c && !c.m_Done) continue;
                    if (co.m_WaitFor is AsyncOperation a && !a.isDone) continue;
                }
                co.m_EndOfFrame = false;
                co.m_WaitFor = null;
                co.m_WaitUntil = 0;
                Advance(co);
            }
        }

        internal static void AddInvoke(MonoBehaviour b, string method, float time)
        {
            s_Invokes.Add(new Invocation { target = b, method = method, time = Time.time + time });
        }

        /// <summary>Invoke fires even while the object is inactive, as in the engine; only a destroyed target drops it.</summary>
        static void RunInvokes()
        {
            foreach (var i in s_Invokes.ToArray())
            {
                if (i.target.m_Destroyed) { s_Invokes.Remove(i); continue; }
                if (Time.time < i.time) continue;
                s_Invokes.Remove(i);
                Call(i.target, i.method);
            }
        }
    }
}

// Stand-in for the Unity engine's player loop: lifecycle calls (Awake, OnEnable, Start, Update,
// LateUpdate, OnDisable, OnDestroy, OnApplicationQuit), coroutines, animation end events, deferred
// destroys and the clock. The host and the tests drive it with PlayerLoop.Frame().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Frame advances a fixed clock, then calls Start on behaviours not yet started, then Update.
    /// It then resumes coroutines waiting for a frame or for time, sends animation end events and
    /// calls LateUpdate. Last come end-of-frame coroutines and deferred destroys. Lifecycle finds
    /// message methods by reflection and caches them per type. Unlike Unity, nothing renders, and
    /// the host decides when each frame runs.
    /// </summary>
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        int resumeFrame;
        float resumeTime;
        bool atEndOfFrame;
        Coroutine waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
        }

        internal bool Ready(bool endOfFrame)
        {
            if (done || endOfFrame != atEndOfFrame)
            {
                return false;
            }
            if (waitFor != null)
            {
                return waitFor.done;
            }
            return endOfFrame || (Time.frameCount >= resumeFrame && Time.time >= resumeTime - 1e-4f);
        }

        /// <summary>Runs to the next yield.</summary>
        internal void Step()
        {
            waitFor = null;
            atEndOfFrame = false;
            while (!done && stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    break;
                }
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator)
                {
                    stack.Push((IEnumerator)y);
                    continue;
                }
                resumeFrame = Time.frameCount + 1;
                resumeTime = 0f;
                if (y is WaitForSeconds)
                {
                    resumeFrame = 0;
                    resumeTime = Time.time + ((WaitForSeconds)y).seconds;
                }
                else if (y is WaitForEndOfFrame)
                {
                    atEndOfFrame = true;
                }
                else if (y is Coroutine)
                {
                    waitFor = (Coroutine)y;
                }
                return;
            }
            done = true;
            owner.coroutines.Remove(this);
        }
    }

    public static class PlayerLoop
    {
        internal static readonly List<Object> pendingDestroy = new List<Object>();

        /// <summary>One frame: Start, Update, coroutines, LateUpdate, then the end of the frame.</summary>
        public static void Frame()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            List<MonoBehaviour> live = Live();
            // Behaviours made or woken during a Start start in the same frame.
            for (List<MonoBehaviour> fresh = live; fresh.Count > 0; fresh = Live().Where(b => !b.started && b.isActiveAndEnabled).ToList())
            {
                foreach (MonoBehaviour b in fresh)
                {
                    if (!b.started && b.isActiveAndEnabled)
                    {
                        b.started = true;
                        Lifecycle.Call(b, "Start");
                    }
                }
            }
            foreach (MonoBehaviour b in live)
            {
                if (b.started && b.isActiveAndEnabled)
                {
                    Lifecycle.Call(b, "Update");
                }
            }
            RunCoroutines(false);
            // Animation events: a clip that has played to its end calls its end event; one whose
            // object went inactive has stopped.
            foreach (Animator a in Animator.playing.Where(a => !a.isActiveAndEnabled || a.clipEnd <= Time.time + 1e-4f).ToList())
            {
                Animator.playing.Remove(a);
                if (a.isActiveAndEnabled)
                {
                    foreach (MonoBehaviour b in a.GetComponents<MonoBehaviour>())
                    {
                        Lifecycle.Call(b, a.clipEndEvent);
                    }
                }
            }
            foreach (MonoBehaviour b in Live())
            {
                if (b.started && b.isActiveAndEnabled)
                {
                    Lifecycle.Call(b, "LateUpdate");
                }
            }
            RunCoroutines(true);
            while (pendingDestroy.Count > 0)
            {
                Object o = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                DestroyNow(o);
            }
            Input.EndFrame();
        }

        /// <summary>Runs frames for that much game time.</summary>
        public static void Run(float seconds)
        {
            int frames = Mathf.CeilToInt(seconds / Time.deltaTime - 1e-3f);
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        /// <summary>OnApplicationQuit on every live behaviour.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour b in Live())
            {
                Lifecycle.Call(b, "OnApplicationQuit");
            }
        }

        /// <summary>
        /// Destroys the whole scene at once and sets the clock back (for tests that build a new scene);
        /// like a new start of the program, PlayerPrefs are read again from their file.
        /// </summary>
        public static void Reset()
        {
            PlayerPrefs.Reload();
            foreach (GameObject root in GameObject.roots.ToList())
            {
                DestroyNow(root);
            }
            pendingDestroy.Clear();
            Animator.playing.Clear();
            Time.time = 0f;
            Time.frameCount = 0;
            Resources.registered.Clear();
        }

        static List<MonoBehaviour> Live()
        {
            return GameObject.AllInHierarchy().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (MonoBehaviour b in Live())
            {
                foreach (Coroutine co in b.coroutines.ToList())
                {
                    if (co.Ready(endOfFrame) && !b.destroyed)
                    {
                        co.Step();
                    }
                }
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (ReferenceEquals(o, null) || o.destroyed)
            {
                return;
            }
            GameObject go = o as GameObject;
            if (go != null)
            {
                if (go.activeInHierarchy)
                {
                    Lifecycle.HierarchyActiveChanged(go, false);
                }
                foreach (GameObject g in go.transform.SelfAndDescendants().ToList())
                {
                    foreach (Component c in g.components.ToList())
                    {
                        Lifecycle.Destroyed(c);
                    }
                    g.destroyed = true;
                }
                if (go.transform.parentT != null)
                {
                    go.transform.parentT.children.Remove(go.transform);
                }
                GameObject.roots.Remove(go);
                return;
            }
            Component comp = (Component)o;
            Behaviour be = comp as Behaviour;
            if (be != null && be.isActiveAndEnabled)
            {
                Lifecycle.EnabledChanged(be, false);
            }
            Lifecycle.Destroyed(comp);
            comp.gameObject.components.Remove(comp);
        }
    }

    /// <summary>The calls Unity makes on a behaviour, by name, whatever their access.</summary>
    internal static class Lifecycle
    {
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        internal static void Call(MonoBehaviour b, string method)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(b.GetType(), method);
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                for (Type t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[key] = m;
            }
            if (m == null)
            {
                return;
            }
            try
            {
                object r = m.Invoke(b, null);
                // Any message method that returns IEnumerator is run as a coroutine here. Unity
                // does that for Start but reports an error when Update is declared as a coroutine.
                if (r is IEnumerator)
                {
                    b.StartCoroutine((IEnumerator)r);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        /// <summary>Awake once, then OnEnable when enabled (a component becoming active in the hierarchy).</summary>
        internal static void Activate(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null)
            {
                return;
            }
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabledFlag && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                Call(b, "OnEnable");
            }
        }

        internal static void HierarchyActiveChanged(GameObject go, bool active)
        {
            foreach (Component c in go.components.ToList())
            {
                if (active)
                {
                    Activate(c);
                }
                else
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null)
                    {
                        b.StopAllCoroutines();
                        if (b.enabledFlag)
                        {
                            Call(b, "OnDisable");
                        }
                    }
                }
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                if (child.gameObject.active)
                {
                    HierarchyActiveChanged(child.gameObject, active);
                }
            }
        }

        internal static void EnabledChanged(Behaviour be, bool enabled)
        {
            MonoBehaviour b = be as MonoBehaviour;
            if (b != null)
            {
                if (enabled)
                {
                    Activate(b);
                }
                else
                {
                    Call(b, "OnDisable");
                }
            }
        }

        internal static void Destroyed(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null)
            {
                b.StopAllCoroutines();
                if (b.awoken)
                {
                    Call(b, "OnDestroy");
                }
            }
            c.destroyed = true;
        }
    }

    public static class Time
    {
        /// <summary>A fixed step.</summary>
        public static float deltaTime = 1f / 30f;
        /// <summary>
        /// time and frameCount are writable fields that only Frame and Reset change, so game time
        /// does not follow the wall clock. In Unity they are read-only, and time grows with real
        /// frame lengths.
        /// </summary>
        public static float time;
        public static int frameCount;
    }
}

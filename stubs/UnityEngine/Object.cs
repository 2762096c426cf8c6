// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Transform,
// RectTransform, Behaviour, MonoBehaviour): a scene of game objects whose components get Unity's
// lifecycle calls from the frame loop in PlayerLoop.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the scene as a list of root game objects, each owning its components, with parent and
    /// child links held in Transform. Activation, enabling and destroying call into Lifecycle so
    /// that behaviours get their messages. Unlike Unity, a transform's world values come only from
    /// adding parent positions and multiplying rotations.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    /// <summary>AddComponent adds the required components first.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        internal readonly Type[] types;
        public RequireComponent(params Type[] types) { this.types = types; }
    }

    public class Object
    {
        string objectName;
        internal bool destroyed;

        /// <summary>A component's name is its game object's.</summary>
        public string name
        {
            get { Component c = this as Component; return c != null && !ReferenceEquals(c.gameObject, null) ? c.gameObject.name : objectName; }
            set { Component c = this as Component; if (c != null && !ReferenceEquals(c.gameObject, null)) c.gameObject.name = value; else objectName = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        /// <summary>
        /// Equals is plain reference equality here, so a destroyed object never Equals null. In
        /// Unity, Equals follows the same rule as ==.
        /// </summary>
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original, null);
        }
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, parent);
        }
        public static Object Instantiate(Object original)
        {
            return Instantiate(original, null);
        }
        public static Object Instantiate(Object original, Transform parent)
        {
            return Cloner.Instantiate(original, parent);
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj != null)
            {
                PlayerLoop.pendingDestroy.Add(obj);
            }
        }
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in GameObject.AllInHierarchy())
            {
                if (go.activeInHierarchy)
                {
                    T c = go.GetComponent<T>();
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;

        public Transform transform { get; internal set; }
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            roots.Add(this);
        }
        internal GameObject(bool bare) { }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get
            {
                return !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (value == active || destroyed)
            {
                return;
            }
            bool before = activeInHierarchy;
            active = value;
            bool after = activeInHierarchy;
            if (before != after)
            {
                Lifecycle.HierarchyActiveChanged(this, after);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (!(transform is RectTransform) && type == typeof(RectTransform))
                {
                    ReplaceTransform(new RectTransform());
                }
                return transform;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in r.types.Where(t => GetComponent(t) == null))
                {
                    AddComponent(t);
                }
            }
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (activeInHierarchy)
            {
                Lifecycle.Activate(c);
            }
            return c;
        }

        /// <summary>Adding a RectTransform makes it the object's transform, in the old one's place.</summary>
        internal void ReplaceTransform(Transform t)
        {
            Transform old = transform;
            t.gameObject = this;
            t.CopyFrom(old);
            t.parentT = old.parentT;
            if (old.parentT != null)
            {
                old.parentT.children[old.parentT.children.IndexOf(old)] = t;
            }
            t.children.AddRange(old.children);
            foreach (Transform child in t.children)
            {
                child.parentT = t;
            }
            components[components.IndexOf(old)] = t;
            transform = t;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            return destroyed ? null : components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            CollectInChildren(this, includeInactive, found);
            return found.ToArray();
        }
        static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform.children)
            {
                CollectInChildren(child.gameObject, includeInactive, found);
            }
        }

        /// <summary>Active objects only, by name or by a path's tail ('/').</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in AllInHierarchy())
            {
                if (go.activeInHierarchy && go.transform.PathEndsWith(name))
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>Every live object of the scene, in hierarchy order.</summary>
        public static IEnumerable<GameObject> AllInHierarchy()
        {
            foreach (GameObject root in roots.ToArray())
            {
                foreach (GameObject go in root.transform.SelfAndDescendants())
                {
                    yield return go;
                }
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public virtual Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public override Transform transform { get { return this; } }

        internal virtual void CopyFrom(Transform other)
        {
            localPosition = other.localPosition;
            localScale = other.localScale;
            localRotation = other.localRotation;
        }

        public Transform parent
        {
            get { return parentT; }
            set { SetParent(value, true); }
        }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        /// <summary>The parent's position plus the local one: no rotation or scale.</summary>
        public Vector3 position
        {
            get { return parentT == null ? localPosition : parentT.position + localPosition; }
            set { localPosition = parentT == null ? value : value - parentT.position; }
        }
        public Quaternion rotation
        {
            get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
            // Stores the value as the local rotation even under a rotated parent, so reading
            // rotation back gives the parent's rotation times it. Unity's setter converts a world
            // rotation into a local one.
            set { localRotation = value; }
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
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        /// <summary>
        /// Only the parent chain's positions are subtracted. Unity's InverseTransformPoint also
        /// undoes rotation and scale, so the two agree only when neither is present.
        /// </summary>
        public Vector3 InverseTransformPoint(Vector3 p) { return p - position; }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            GameObject go = gameObject;
            bool before = go.activeInHierarchy;
            if (parentT != null)
            {
                parentT.children.Remove(this);
            }
            else
            {
                GameObject.roots.Remove(go);
            }
            parentT = p;
            if (p != null)
            {
                p.children.Add(this);
            }
            else if (!go.destroyed)
            {
                GameObject.roots.Add(go);
            }
            if (worldPositionStays)
            {
                position = world;
            }
            bool after = go.activeInHierarchy;
            if (before != after)
            {
                Lifecycle.HierarchyActiveChanged(go, after);
            }
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
        public void SetSiblingIndex(int index)
        {
            // A root transform keeps its place here. In Unity, sibling order also applies to root
            // objects in the scene.
            if (parentT != null)
            {
                parentT.children.Remove(this);
                parentT.children.Insert(Math.Min(Math.Max(index, 0), parentT.children.Count), this);
            }
        }

        /// <summary>A direct child by name, or a path of names joined by '/'.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.gameObject.name == part && !c.destroyed);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        internal IEnumerable<GameObject> SelfAndDescendants()
        {
            yield return gameObject;
            foreach (Transform c in children.ToList())
            {
                foreach (GameObject go in c.SelfAndDescendants())
                {
                    yield return go;
                }
            }
        }

        /// <summary>The names from the root down, joined by '/'.</summary>
        public string Path { get { return parentT == null ? gameObject.name : parentT.Path + "/" + gameObject.name; } }
        /// <summary>The path is tail, or ends with '/' and tail.</summary>
        public bool PathEndsWith(string tail)
        {
            string p = Path;
            return p == tail || p.EndsWith("/" + tail, StringComparison.Ordinal);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        /// <summary>
        /// anchoredPosition is just the local x and y here, and rect comes from sizeDelta and pivot
        /// alone. Unity measures both against the anchors, so they agree only for some anchor
        /// settings.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        public Rect rect { get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); } }

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            RectTransform r = other as RectTransform;
            if (r != null)
            {
                sizeDelta = r.sizeDelta;
                pivot = r.pivot;
            }
        }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (value == enabledFlag)
                {
                    return;
                }
                enabledFlag = value;
                if (gameObject != null && gameObject.activeInHierarchy)
                {
                    Lifecycle.EnabledChanged(this, value);
                }
            }
        }
        public bool isActiveAndEnabled { get { return enabledFlag && !destroyed && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // The coroutine starts even when the object is inactive. Unity logs an error in that
            // case and does not start it.
            Coroutine co = new Coroutine(this, routine);
            coroutines.Add(co);
            co.Step();
            return co;
        }
        public void StopCoroutine(Coroutine co)
        {
            if (co != null)
            {
                co.done = true;
                coroutines.Remove(co);
            }
        }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in coroutines.Where(c => c.root == routine).ToList())
            {
                StopCoroutine(co);
            }
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                StopCoroutine(co);
            }
        }
    }
}

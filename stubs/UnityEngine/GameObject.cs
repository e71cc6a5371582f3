// Stand-in for the Unity engine's GameObject (plain replacement written for this project; not Unity's code).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool isAsset, dontDestroyOnLoad;
        [NonSerialized] internal bool activeSelfFlag = true;

        public GameObject() : this("New Game Object", false) { }
        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            isAsset = Engine.BuildingAssets;
            var t = rect ? new RectTransform() : new Transform();
            t.gameObject = this;
            components.Add(t);
            Engine.Register(this);
        }

        public Transform transform => (Transform)components[0];
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public bool activeSelf { get => activeSelfFlag; internal set => activeSelfFlag = value; }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (!t.gameObject.activeSelfFlag) return false;
                return !destroyed;
            }
        }

        /// <summary>Wakes the objects that become active in the hierarchy; those that become inactive stop their coroutines.</summary>
        public void SetActive(bool value)
        {
            if (activeSelfFlag == value || destroyed) return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            bool now = activeInHierarchy;
            if (!was && now) Engine.Activate(this);
            else if (was && !now) Engine.Deactivate(this);
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(transform is RectTransform)) transform.ReplaceWith(new RectTransform());
                return transform;
            }
            // UI parts live on a RectTransform, as in Unity.
            if (type.Namespace == "UnityEngine.UI" && !(transform is RectTransform)) transform.ReplaceWith(new RectTransform());
            var c = (Component)New(type);
            c.gameObject = this;
            components.Add(c);
            if (!isAsset && activeInHierarchy) Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
                if (c is T t && !c.destroyed) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            CollectInChildren(this, list);
            return list.ToArray();
        }

        static void CollectInChildren<T>(GameObject g, List<T> list)
        {
            if (!g.activeInHierarchy) return;
            list.AddRange(g.GetComponents<T>());
            foreach (Transform child in g.transform.children) CollectInChildren(child.gameObject, list);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                T[] found = t.gameObject.GetComponents<T>();
                if (found.Length > 0) return found[0];
            }
            return default;
        }

        /// <summary>The first active scene object with that tag, or null.</summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined simply matches nothing here and gives null, unlike Unity,
            // which throws a UnityException for an undefined tag.
            foreach (GameObject g in Engine.SceneObjects)
                if (g.tag == tag && g.activeInHierarchy) return g;
            return null;
        }

        // ---- messages ----

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            SendMessageCore(methodName, value, options == SendMessageOptions.RequireReceiver);

        /// <summary>Calls the named method (any access, base classes too) on every MonoBehaviour here, with arg if it takes a parameter.</summary>
        internal void SendMessageCore(string methodName, object arg, bool requireReceiver)
        {
            bool found = false;
            // This stub sends the message even when the object is inactive in the hierarchy,
            // unlike Unity, which sends no messages to inactive objects.
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                MethodInfo m = Engine.FindMessage(c.GetType(), methodName);
                if (m == null) continue;
                found = true;
                ParameterInfo[] ps = m.GetParameters();
                object[] args = ps.Length == 0 ? null : new[] { arg };
                Engine.Call(m, c, args);
            }
            if (!found && requireReceiver) Debug.LogError($"SendMessage {methodName} has no receiver on {name}!");
        }
    }
}

// Stand-in for the Unity engine's Object base class: names, Instantiate (deep clone), Destroy and the "destroyed equals null" rule (plain replacement written for this project; not Unity's code).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        [NonSerialized] readonly int id = ++nextId;
        [NonSerialized] internal bool destroyed;
        string m_Name = "";

        public virtual string name { get => m_Name; set => m_Name = value ?? ""; }

        public int GetInstanceID() => id;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => id;
        public override string ToString() => $"{name} ({GetType().Name})";

        // ---- Instantiate ----

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null);

        /// <summary>Copies a GameObject tree (or a component's tree). References inside the tree point
        /// at the copies; references outside it stay. The copy keeps each object's activeSelf; its active behaviours get Awake.</summary>
        internal static Object Clone(Object original, Transform parent, bool inactiveRoot = false)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            // An Object that is neither a GameObject nor a Component leaves srcRoot null, so
            // Collect throws a NullReferenceException. Unity's Instantiate also copies other
            // Object types, such as a ScriptableObject.
            GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);

            var sources = new List<GameObject>();
            Collect(srcRoot, sources);
            foreach (GameObject g in sources)
            {
                var c = new GameObject(g.name, g.transform is RectTransform);
                c.tag = g.tag; c.layer = g.layer; c.activeSelf = g.activeSelf;
                map[g] = c; map[g.transform] = c.transform;
                foreach (Component comp in g.components)
                {
                    if (comp is Transform) continue;
                    var cc = (Component)New(comp.GetType());
                    cc.gameObject = c;
                    c.components.Add(cc);
                    map[comp] = cc;
                }
            }
            foreach (GameObject g in sources)
                foreach (Transform child in g.transform.children)
                    ((Transform)map[child]).AttachTo((Transform)map[g.transform]);
            foreach (GameObject g in sources)
                foreach (Component comp in g.components)
                    CopyFields(comp, map[comp], comp.GetType(), map);

            var root = (GameObject)map[srcRoot];
            root.name = srcRoot.name + "(Clone)";
            if (inactiveRoot) root.activeSelf = false;
            if (parent != null) root.transform.AttachTo(parent);
            if (!root.isAsset && root.activeInHierarchy) Engine.Activate(root);
            return (Object)map[original];
        }

        static void Collect(GameObject g, List<GameObject> list)
        {
            list.Add(g);
            foreach (Transform t in g.transform.children) Collect(t.gameObject, list);
        }

        internal static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        /// <summary>Copies the fields Unity would serialize; a closure (compiler-made class) also keeps the others as they are.</summary>
        internal static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
        {
            bool closure = type.IsDefined(typeof(CompilerGeneratedAttribute), false);
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // This stub copies every instance field that lacks [NonSerialized], private
                    // ones included. Unity's Instantiate copies only serialized fields (public
                    // ones or those marked [SerializeField]), so there an unmarked private field
                    // keeps the value its constructor and initializer give.
                    if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    object value = f.GetValue(src);
                    if (CopyValue(value, map, out object v)) f.SetValue(dst, v);
                    else if (closure) f.SetValue(dst, value);
                }
        }

        /// <summary>What Unity would carry over: values, Object references (re-pointed inside the tree), arrays, lists,
        /// [Serializable] plain classes, and delegates/closures (for persistent listeners). Other objects are left out.</summary>
        static bool CopyValue(object v, Dictionary<object, object> map, out object result)
        {
            result = v;
            if (v == null || v is string || v is Object && !map.ContainsKey(v)) return true;
            Type t = v.GetType();
            if (t.IsValueType) return true;
            if (map.TryGetValue(v, out result)) return true;
            if (v is Array a)
            {
                var copy = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = copy;
                for (int i = 0; i < a.Length; i++)
                    if (CopyValue(a.GetValue(i), map, out object e)) copy.SetValue(e, i);
                result = copy;
                return true;
            }
            if (v is Delegate d)
            {
                Delegate combined = null;
                foreach (Delegate part in d.GetInvocationList())
                {
                    object target = part.Target;
                    if (target != null && !CopyValue(target, map, out target)) target = part.Target;
                    combined = Delegate.Combine(combined, target == null ? Delegate.CreateDelegate(t, part.Method) : Delegate.CreateDelegate(t, target, part.Method));
                }
                result = combined;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)New(t);
                map[v] = list;
                foreach (object item in (IList)v)
                    list.Add(CopyValue(item, map, out object e) ? e : null);
                result = list;
                return true;
            }
            bool plain = t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System")
                         || t.Assembly == typeof(Object).Assembly || t.IsDefined(typeof(CompilerGeneratedAttribute), false);
            if (!plain) return false;
            result = New(t);
            map[v] = result;
            CopyFields(v, result, t, map);
            return true;
        }

        // ---- Destroy and lookups ----

        /// <summary>Destroyed at the end of the frame, or after t seconds of game time.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj == null) return;
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj == null) return;
            Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        /// <summary>The first component of that type on an active scene object.</summary>
        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject g in Engine.SceneObjects)
            {
                if (!g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) return g;
                foreach (Component c in g.components)
                    if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
    }
}

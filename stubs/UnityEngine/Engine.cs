// Stand-in for the Unity engine's player loop: the world's objects, frames, messages, coroutines, deferred destroys and
// scene loads, with the host controls Unity has no names for (plain code written for this project; not Unity's code).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double at)> pendingDestroys = new List<(Object, double)>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();
        static int pendingScene = -1, loading;

        // host control: clear the world and start over with PlayerPrefs read from that folder.
        public static void Reset(string persistentDataPath)
        {
            for (int pass = 0; pass < 3 && objects.Count > 0; pass++)
                foreach (GameObject g in objects.ToArray())
                    if (g.transform.parentT == null) DestroyNow(g);
            foreach (GameObject g in objects) g.destroyed = true;
            objects.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
            scenes.Clear();
            pendingScene = -1; loading = 0;
            SceneManagement.SceneManager.activeIndex = -1;
            BuildingAssets = false;
            Frame = 0;
            QuitRequested = false;
            Time.Reset();
            Input.Reset();
            Random.InitState(Environment.TickCount);
            Resources.Reset();
            DG.Tweening.TweenRunner.Reset();
            PathologicalGames.PoolManager.Pools.Clear();
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Application.persistentDataPath = persistentDataPath;
            PlayerPrefs.Reload();
        }

        // host control: while true, new GameObjects are assets (prefabs): no messages, not in the scene.
        public static bool BuildingAssets;

        // host control: the builder SceneManager.LoadScene runs for that build index.
        public static void RegisterScene(int buildIndex, Action build) { scenes[buildIndex] = build; }

        // host control: the frame number (Steps since Reset).
        public static int Frame { get; private set; }

        // host control: every logged line (Debug, the SDK bridge) also goes here when set.
        public static Action<string> Log;

        // host control: set by Application.Quit().
        public static bool QuitRequested { get; internal set; }

        // host control: the live scene objects, in creation order.
        public static IEnumerable<GameObject> SceneObjects => objects.Where(g => !g.isAsset && !g.destroyed).ToArray();

        // host control: hold (true) or release (false) a key.
        public static void SetKey(KeyCode key, bool down) => Input.Set(key, down);

        // host control: Step() for that many seconds of unscaled time.
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(Math.Round(seconds * 60.0, 4));
            for (int i = 0; i < frames; i++) Step();
        }

        // host control: run one frame of 1/60 s.
        public static void Step()
        {
            Frame++;
            Time.Advance();
            Input.BeginFrame();

            foreach (MonoBehaviour mb in Behaviours())
                if (!mb.started && mb.awoken && mb.isActiveAndEnabled && !mb.destroyed)
                {
                    mb.started = true;
                    MethodInfo start = FindMessage(mb.GetType(), "Start", 0);
                    if (start == null) continue;
                    object r = Call(start, mb, null);
                    if (r is IEnumerator routine) StartCoroutine(mb, routine, null);
                }

            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.atEndOfFrame) continue;
                bool ready = c.yieldFrame < Frame && (c.resumeAt < 0 || Time.scaledTime >= c.resumeAt - 1e-6);
                if (ready) Advance(c);
            }

            SendToAll("Update");
            foreach (GameObject g in SceneObjects)
                foreach (Animator a in g.GetComponents<Animator>())
                    if (!a.destroyed && a.isActiveAndEnabled) a.Advance(Time.deltaTime);
            SendToAll("LateUpdate");
            DG.Tweening.TweenRunner.Step(Time.deltaTime);

            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && c.atEndOfFrame) Advance(c);
            coroutines.RemoveAll(c => c.done);

            var due = pendingDestroys.Where(d => d.at <= Time.scaledTime + 1e-6).ToList();
            pendingDestroys.RemoveAll(d => d.at <= Time.scaledTime + 1e-6);
            foreach (var d in due) DestroyNow(d.obj);

            if (pendingScene >= 0)
            {
                int index = pendingScene;
                pendingScene = -1;
                LoadSceneNow(index);
            }
            Input.EndFrame();
        }

        // ---- objects and messages ----

        internal static void Register(GameObject g) => objects.Add(g);

        internal static void Write(string line)
        {
            Console.WriteLine(line);
            Log?.Invoke(line);
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject g in objects.ToArray())
                if (!g.isAsset && !g.destroyed)
                    foreach (Component c in g.components)
                        if (c is MonoBehaviour mb) list.Add(mb);
            return list;
        }

        static void SendToAll(string message)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                MethodInfo m = FindMessage(mb.GetType(), message, 0);
                if (m != null && mb.started && !mb.destroyed && mb.isActiveAndEnabled) Call(m, mb, null);
            }
        }

        /// <summary>The most derived method of that name (any access, base classes too) taking at most maxParams
        /// parameters, or null.</summary>
        internal static MethodInfo FindMessage(Type type, string name, int maxParams = 1)
        {
            if (messageCache.TryGetValue((type, name + maxParams), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= maxParams && !m.IsGenericMethodDefinition)
                    .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            return messageCache[(type, name + maxParams)] = found;
        }

        /// <summary>Calls a game method; an exception is logged (as Unity does) and the frame goes on.</summary>
        internal static object Call(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return null;
        }

        static void Send(MonoBehaviour mb, string message)
        {
            MethodInfo m = FindMessage(mb.GetType(), message, 0);
            if (m != null) Call(m, mb, null);
        }

        /// <summary>Awake (once) for a behaviour on an active scene object.</summary>
        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb) || loading > 0 || mb.destroyed || mb.owner.isAsset || mb.awoken) return;
            mb.awoken = true;
            Send(mb, "Awake");
        }

        /// <summary>The object has become active in the hierarchy: wake it and its active children.</summary>
        internal static void Activate(GameObject g)
        {
            if (g.isAsset || loading > 0) return;
            foreach (Component c in g.components.ToArray())
                if (g.activeInHierarchy) Wake(c);
            foreach (Transform child in g.transform.children.ToArray())
                if (child.gameObject.activeSelf && g.activeInHierarchy) Activate(child.gameObject);
        }

        /// <summary>The object has become inactive: its coroutines end.</summary>
        internal static void Deactivate(GameObject g)
        {
            if (g.isAsset) return;
            foreach (Component c in g.components.ToArray())
                if (c is MonoBehaviour mb) DisableBehaviour(mb);
            foreach (Transform child in g.transform.children.ToArray())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        static void DisableBehaviour(MonoBehaviour mb)
        {
            foreach (Coroutine co in coroutines)
                if (ReferenceEquals(co.owner, mb)) co.done = true;
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float t) => pendingDestroys.Add((obj, Time.scaledTime + Math.Max(0f, t)));

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is Transform) { Debug.LogError("Destroying the Transform component is not allowed; destroy the GameObject."); return; }
            if (obj is Component c)
            {
                if (c is MonoBehaviour mb) Teardown(mb);
                c.destroyed = true;
                c.owner.components.RemoveAll(x => ReferenceEquals(x, c));
                return;
            }
            if (!(obj is GameObject g)) { obj.destroyed = true; return; }
            var tree = new List<GameObject>();
            Collect(g, tree);
            foreach (GameObject x in tree)
                foreach (Component comp in x.components.ToArray())
                    if (comp is MonoBehaviour mb && !x.isAsset) DisableBehaviour(mb);
            foreach (GameObject x in tree)
                foreach (Component comp in x.components.ToArray())
                    if (comp is MonoBehaviour mb && mb.awoken && !mb.destroyed) Send(mb, "OnDestroy");
            g.transform.AttachTo(null);
            foreach (GameObject x in tree)
            {
                x.destroyed = true;
                foreach (Component comp in x.components) comp.destroyed = true;
            }
            objects.RemoveAll(x => x.destroyed);
        }

        static void Teardown(MonoBehaviour mb)
        {
            DisableBehaviour(mb);
            if (mb.awoken) Send(mb, "OnDestroy");
        }

        static void Collect(GameObject g, List<GameObject> list)
        {
            if (g.destroyed) return;
            list.Add(g);
            foreach (Transform t in g.transform.children.ToArray()) Collect(t.gameObject, list);
        }

        // ---- scenes ----

        internal static void RequestScene(int buildIndex) => pendingScene = buildIndex;

        /// <summary>Destroys the scene's roots not kept by DontDestroyOnLoad and runs the scene's builder.
        /// As in a scene load, Awake waits until the builder has set everything up.</summary>
        static void LoadSceneNow(int index)
        {
            if (!scenes.TryGetValue(index, out Action build))
            {
                Debug.LogError($"Scene with build index {index} is not registered.");
                return;
            }
            foreach (GameObject g in SceneObjects)
                if (g.transform.parentT == null && !g.dontDestroyOnLoad) DestroyNow(g);
            SceneManagement.SceneManager.activeIndex = index;
            loading++;
            try { build(); }
            finally { loading--; }
            foreach (GameObject g in SceneObjects)
                if (g.activeInHierarchy) Activate(g);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (owner.owner.isAsset || !owner.owner.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, method = method };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines)
                if (ReferenceEquals(c.owner, owner) && which(c)) c.done = true;
        }

        /// <summary>Runs the coroutine to its next yield and notes what it waits for.</summary>
        static void Advance(Coroutine c)
        {
            if (c.done) return;
            if (c.owner.destroyed) { c.done = true; return; }
            c.resumeAt = -1; c.atEndOfFrame = false;
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                c.done = true;
                return;
            }
            if (c.done) return;
            c.yieldFrame = Frame;
            switch (c.routine.Current)
            {
                case WaitForSeconds w: c.resumeAt = Time.scaledTime + w.seconds; break;
                case WaitForEndOfFrame _: c.atEndOfFrame = true; break;
            }
        }
    }
}

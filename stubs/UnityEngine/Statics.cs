// Stand-in for the Unity engine's Mathf, Random, Time, Input/KeyCode, Debug, Application, AndroidJavaClass and inspector attributes (plain replacement written for this project; not Unity's code).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Mathf
    {
        public static float Abs(float v) => Math.Abs(v);
        public static float Max(float a, float b) => a > b ? a : b;
        public static float Min(float a, float b) => a < b ? a : b;
        public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
        public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
        internal static float Clamp01(float v) => Clamp(v, 0f, 1f);
        public static float Sin(float v) => (float)Math.Sin(v);
    }

    /// <summary>Seedable random numbers (System.Random underneath).</summary>
    public static class Random
    {
        static System.Random rng = new System.Random();

        public static void InitState(int seed) { rng = new System.Random(seed); }
        /// <summary>min inclusive, max exclusive; min when max &lt;= min.</summary>
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
    }

    public static class Time
    {
        internal const double FrameTime = 1.0 / 60.0;
        internal static double scaledTime, realTime;
        static float scale = 1f;

        public static float deltaTime { get; internal set; }
        public static float time => (float)scaledTime;
        public static float timeScale
        {
            get => scale;
            set => scale = value < 0 ? 0 : value;
        }

        internal static void Reset() { scaledTime = realTime = 0; scale = 1f; deltaTime = 0; }

        internal static void Advance()
        {
            deltaTime = (float)(FrameTime * scale);
            realTime += FrameTime;
            scaledTime += FrameTime * scale;
        }
    }

    /// <summary>The keys the game reads.</summary>
    public enum KeyCode { Escape, A, D, I, J, K, L, S, U, W }

    /// <summary>Key state set by the host through Engine.SetKey.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), pendingDown = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        /// <summary>Held, or pressed since the last frame began (a press and release between two frames still counts).</summary>
        public static bool GetKey(KeyCode key) => held.Contains(key) || down.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        internal static void Set(KeyCode key, bool isDown)
        {
            if (isDown && held.Add(key)) pendingDown.Add(key);
            if (!isDown) held.Remove(key);
        }

        internal static void BeginFrame()
        {
            down.UnionWith(pendingDown);
            pendingDown.Clear();
        }

        internal static void EndFrame() => down.Clear();

        internal static void Reset() { held.Clear(); pendingDown.Clear(); EndFrame(); }
    }

    /// <summary>Writes to the console and to Engine.Log.</summary>
    public static class Debug
    {
        public static void Log(object message) => Engine.Write(Convert.ToString(message));
        public static void LogWarning(object message) => Engine.Write("[Warning] " + message);
        public static void LogError(object message) => Engine.Write("[Error] " + message);
        public static void LogException(Exception e) => Engine.Write("[Exception] " + e);
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string version => "1.0";
        public static string persistentDataPath { get; internal set; } = "";
        // host control: the host sets the connection state the game sees.
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static void Quit() { Engine.QuitRequested = true; }
    }

    /// <summary>The phone's SDK bridge; here every call is only logged.</summary>
    public class AndroidJavaClass : IDisposable
    {
        readonly string className;
        public AndroidJavaClass(string className) { this.className = className; }

        public void CallStatic(string methodName, params object[] args) =>
            Debug.Log($"[AndroidJavaClass] {className}.{methodName}({string.Join(", ", args ?? new object[0])})");

        /// <summary>Nothing native is held here.</summary>
        public void Dispose() { }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }
}

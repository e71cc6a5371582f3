// Stand-in for the Unity engine's Resources (plain replacement written for this project; not Unity's code).
// A path is looked up among the assets the host registered, then as files under <app folder>/Resources:
// <path>.json (a ScriptableObject named by "m_Script", or an animator controller with "states"),
// <path>.png (a Sprite), <path>.wav (an AudioClip).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        // host control: make an asset (e.g. a prefab built with Engine.BuildingAssets) loadable at that path.
        public static void Register(string path, Object asset) { registered[path] = asset; }

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        /// <summary>The asset at that path as that type (a prefab asked as a component type gives its component), or null.</summary>
        public static Object Load(string path, Type type)
        {
            if (registered.TryGetValue(path, out Object asset) && asset != null)
            {
                if (type.IsInstanceOfType(asset)) return asset;
                return asset is GameObject g && typeof(Component).IsAssignableFrom(type) ? g.GetComponent(type) : null;
            }
            if (!cache.TryGetValue(path, out asset) || asset == null)
            {
                asset = LoadFile(path);
                if (asset == null) return null;
                cache[path] = asset;
            }
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        /// <summary>Drops the asset from the cache; the next Load reads it again.</summary>
        public static void UnloadAsset(Object asset)
        {
            foreach (string key in cache.Where(kv => ReferenceEquals(kv.Value, asset)).Select(kv => kv.Key).ToList()) cache.Remove(key);
        }

        /// <summary>Frees nothing: loaded assets stay cached.</summary>
        public static void UnloadUnusedAssets() { }

        internal static void Reset() { registered.Clear(); cache.Clear(); }

        static Object LoadFile(string path)
        {
            string file = Path.Combine(Root, path);
            Object asset = null;
            if (File.Exists(file + ".json")) asset = FromJson(JObject.Parse(File.ReadAllText(file + ".json")), path);
            else if (File.Exists(file + ".png")) asset = FromPng(file + ".png");
            else if (File.Exists(file + ".wav")) asset = new AudioClip { length = WavLength(File.ReadAllBytes(file + ".wav")) };
            if (asset != null) asset.name = Path.GetFileName(path);
            return asset;
        }

        static Object FromJson(JObject json, string path)
        {
            if (json["states"] is JArray states)
                return new RuntimeAnimatorController { states = states.ToObject<List<AnimState>>() };
            string script = (string)json["m_Script"];
            if (script == null) { Debug.LogError($"Resources: {path}.json is neither a ScriptableObject nor a controller."); return null; }
            Type type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(SafeTypes)
                .FirstOrDefault(t => (t.Name == script || t.FullName == script) && typeof(ScriptableObject).IsAssignableFrom(t));
            if (type == null) { Debug.LogError($"Resources: no ScriptableObject class '{script}' for {path}."); return null; }
            var so = (ScriptableObject)Object.New(type);
            Fill(so, type, json);
            return so;
        }

        static IEnumerable<Type> SafeTypes(Assembly a)
        {
            try { return a.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }

        /// <summary>Sets the serialized fields (public or [SerializeField]) that the JSON names.</summary>
        static void Fill(object target, Type type, JObject json)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || !f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                    if (json.TryGetValue(f.Name, out JToken token)) f.SetValue(target, Convert(token, f.FieldType));
                }
        }

        /// <summary>JSON to a field value: an Object is a Resources path; arrays, lists and plain classes go field by field.</summary>
        static object Convert(JToken token, Type type)
        {
            if (token.Type == JTokenType.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (typeof(Object).IsAssignableFrom(type)) return LoadReference((string)token, type);
            if (type.IsArray)
            {
                var items = (JArray)token;
                var array = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(Convert(items[i], type.GetElementType()), i);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (JToken item in (JArray)token) list.Add(Convert(item, type.GetGenericArguments()[0]));
                return list;
            }
            if (token is JObject obj && !type.IsPrimitive && type != typeof(string) && !(type.Namespace ?? "").StartsWith("System"))
            {
                object value = Object.New(type);
                Fill(value, type, obj);
                return value;
            }
            return token.ToObject(type);
        }

        /// <summary>Transform/GameObject/component fields use the registered prefab at that path; others load the asset.</summary>
        static Object LoadReference(string path, Type type)
        {
            if (string.IsNullOrEmpty(path)) return null;
            Object found = Load(path, type);
            if (found == null) Debug.LogError($"Resources: '{path}' not found as {type.Name}.");
            return found;
        }

        static Object FromPng(string file)
        {
            byte[] b = File.ReadAllBytes(file);
            int w = 0, h = 0;
            if (b.Length >= 24 && b[12] == 'I' && b[13] == 'H' && b[14] == 'D' && b[15] == 'R')
            {
                w = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19];
                h = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23];
            }
            return new Sprite { rect = new Rect { size = new Vector2(w, h) } };
        }

        static float WavLength(byte[] b)
        {
            int channels = 1, rate = 0, bits = 16;
            for (int i = 12; i + 8 <= b.Length;)
            {
                string id = System.Text.Encoding.ASCII.GetString(b, i, 4);
                int size = BitConverter.ToInt32(b, i + 4);
                if (id == "fmt ") { channels = BitConverter.ToInt16(b, i + 10); rate = BitConverter.ToInt32(b, i + 12); bits = BitConverter.ToInt16(b, i + 22); }
                if (id == "data") return rate > 0 && channels > 0 && bits > 0 ? (float)Math.Min(size, b.Length - i - 8) / (rate * channels * bits / 8) : 0f;
                i += 8 + size + (size & 1);
            }
            return 0f;
        }
    }
}

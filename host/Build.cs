using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds in code what Unity loads from scene and prefab files.
/// </summary>
public static class Build
{
    static readonly Dictionary<Type, GameObject> itemPrefabs = new Dictionary<Type, GameObject>();

    public static GameObject Child(Transform parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    public static T Child<T>(Transform parent, string name) where T : Component
    {
        return Child(parent, name).AddComponent<T>();
    }

    /// <summary>An object named after its class with that component, its public reference fields filled (see Fill).</summary>
    public static Component Filled(Type type) => Ui(type, type.Name, null);

    /// <summary>
    /// Fills each empty public field as a UI prefab would: a Text/Image/Button/other component is a child named after the
    /// field with that component (filled in turn), a GameObject is a child with an Image (a field named after a list-item
    /// class, e.g. characterItem, is that item's prefab), a Transform an empty child, a Sprite a placeholder.
    /// </summary>
    public static void Fill(Component c)
    {
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (f.GetValue(c) != null) continue;
            object v = Make(f.FieldType, f.Name, c.transform);
            if (v != null) f.SetValue(c, v);
        }
    }

    static object Make(Type t, string name, Transform parent)
    {
        if (t == typeof(GameObject))
        {
            Type item = typeof(View).Assembly.GetType(char.ToUpper(name[0]) + name.Substring(1));
            return item != null && typeof(MonoBehaviour).IsAssignableFrom(item) ? ItemPrefab(item) : Ui(typeof(Image), name, parent).gameObject;
        }
        if (t == typeof(Transform)) return Ui(typeof(RectTransform), name, parent);
        if (typeof(Component).IsAssignableFrom(t)) return Ui(t, name, parent);
        if (t == typeof(Sprite)) return new Sprite { name = name };
        if (t == typeof(Texture2D[])) return new Texture2D[0];
        if (t == typeof(List<Texture2D>)) return new List<Texture2D>();
        if (t == typeof(DailyTaskItem[]))
        {
            // One row per daily mission record, as DailyTaskPanel binds row i to record i.
            int n = Resources.Load<ConfigDailyMission>("Config/ConfigDailyMission").records.Count;
            var rows = new DailyTaskItem[n];
            for (int i = 0; i < n; i++) rows[i] = (DailyTaskItem)Ui(typeof(DailyTaskItem), "Task" + (i + 1), parent);
            return rows;
        }
        if (t == typeof(GameObject[]))
        {
            // The tutorial's pages: a desk build's key help in place of the phone's pictures.
            string[] pages = { "A/D, W/S: move", "J: attack, K: block, I: teleport", "L: charge, U: ki" };
            var steps = new GameObject[pages.Length];
            for (int i = 0; i < pages.Length; i++)
            {
                var page = (Text)Ui(typeof(Text), "Step" + (i + 1), parent);
                page.text = pages[i];
                steps[i] = page.gameObject;
            }
            return steps;
        }
        if (t == typeof(MenuSound[]))
            return Array.ConvertAll((MenuSoundIndex[])Enum.GetValues(typeof(MenuSoundIndex)),
                i => new MenuSound { soundIndex = i, clip = Resources.Load<AudioClip>("Sound/" + i.ToString().ToLower()) });
        if (t == typeof(AudioClip[]))
            return Array.ConvertAll(new[] { "main", "arcade", "versus", "prepare", "battle" }, m => Resources.Load<AudioClip>("Sound/music_" + m));
        return null;
    }

    static Component Ui(Type t, string name, Transform parent)
    {
        GameObject go = Child(parent, name);
        go.AddComponent<RectTransform>();
        Component c = go.AddComponent(t);
        if (t.Assembly == typeof(View).Assembly) Fill(c);
        return c;
    }

    /// <summary>A list item's prefab (CharacterItem, ShopItem), built once.</summary>
    static GameObject ItemPrefab(Type t)
    {
        if (itemPrefabs.TryGetValue(t, out GameObject p) && p != null) return p;
        bool was = Engine.BuildingAssets;
        Engine.BuildingAssets = true;
        p = Filled(t).gameObject;
        Engine.BuildingAssets = was;
        return itemPrefabs[t] = p;
    }
}

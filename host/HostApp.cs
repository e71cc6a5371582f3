using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using PathologicalGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: builds the scenes and prefabs Unity would load from its files, boots scene 0, then runs commands:
/// show, tap NAME [N], press KEY, hold KEY SECONDS, wait SECONDS, quit.
/// </summary>
public static class HostApp
{
    /// <summary>When set, each printed line (log lines included) is also written here as it happens.</summary>
    public static TextWriter Echo;
    static readonly StringBuilder output = new StringBuilder();
    static readonly CultureInfo inv = CultureInfo.InvariantCulture;

    /// <summary>Handlers whose button sits inside the object the view shows and hides.</summary>
    static readonly Dictionary<string, string> buttonHome = new Dictionary<string, string> {
        { "OnClaim", "BTN_CLAIM" }, { "OnClaimAds", "BTN_CLAIM_ADS" }, { "OnMainMenu", "BTN_MAIN_MENU" }, { "OnReplay", "BTN_REPLAY" },
        { "OnP1ChooseDone", "P1DoneBtn" }, { "OnP2ChooseDone", "P2DoneBtn" }, { "OnBuyAds", "OBJ_REMOVE_ADS" } };

    public static void Boot(string persistentDataPath)
    {
        Engine.Reset(persistentDataPath);
        output.Clear();
        Engine.Log = Print;
        GlobalData.cache.Clear();
        ViewManager.stackView = new List<ViewIndex>();
        Engine.BuildingAssets = true;
        List<GameObject> views = Enum.GetNames(typeof(ViewIndex)).Skip(1).Select(UiPrefab).ToList();
        List<GameObject> dialogs = Enum.GetNames(typeof(DialogIndex)).Skip(1).Select(UiPrefab).ToList();
        Engine.BuildingAssets = false;
        BattlePrefabs.Register();
        Engine.RegisterScene(SceneIndex.BootScene, () => BootScene(views, dialogs));
        Engine.RegisterScene(SceneIndex.EmptyScene, () => { });
        Engine.RegisterScene(SceneIndex.MainScene, () => Build.Filled(typeof(UI2DManager)));
        Engine.RegisterScene(SceneIndex.Battle, BattlePrefabs.BuildBattleScene);
        SceneManager.LoadScene(SceneIndex.BootScene);
        Engine.Run(1f);
    }

    /// <summary>The objects that live across scenes, each with GlobalData, and the pools of views and dialogs.</summary>
    static void BootScene(List<GameObject> views, List<GameObject> dialogs)
    {
        foreach (Type t in new[] { typeof(GlobalGUI), typeof(DataManager), typeof(AudioManager), typeof(GameManager), typeof(AdsManager),
                     typeof(ViewManager), typeof(DialogManager), typeof(GameStart) })
        {
            Component c = Build.Filled(t);
            c.gameObject.AddComponent<GlobalData>();
            if (c is ViewManager vm) vm.currentViewIndex = ViewIndex.EmptyView;
            // The loading screens start hidden; each loader shows its panel while it works.
            if (c is GlobalGUI) foreach (Transform p in c.GetComponentsInChildren<Transform>()) if (p.name == "panel") p.gameObject.SetActive(false);
            if (c is ViewManager || c is DialogManager)
            {
                SpawnPool pool = Build.Child<SpawnPool>(c.transform, c.name + "Pool");
                pool.poolName = c.name;
                foreach (GameObject p in c is ViewManager ? views : dialogs) pool.CreatePrefabPool(new PrefabPool(p.transform));
            }
        }
    }

    /// <summary>
    /// A view or dialog prefab: its fields filled by Build.Fill, and a Button named after each public On... handler wired to
    /// it as the inspector does; a handler taking an int gets one Button per value (OnSelectMode: the N-th is mode N-1).
    /// </summary>
    static GameObject UiPrefab(string name)
    {
        Component c = Build.Filled(typeof(View).Assembly.GetType(name));
        if (c is BaseDialog) Build.Child<RectTransform>(c.transform, "Content");
        foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
        {
            if (!m.Name.StartsWith("On") || m.GetParameters().Length > 1) continue;
            string handler = m.Name;
            Transform home = buttonHome.TryGetValue(handler, out string field) ? c.transform.Find(field) : c.transform;
            if (m.GetParameters().Length == 0)
                Build.Child<Button>(home, handler).onClick.AddPersistentListener(() => c.SendMessage(handler));
            else
                for (int i = 0; i < Enum.GetValues(typeof(GameMode)).Length; i++)
                {
                    int value = i;
                    Build.Child<Button>(home, handler).onClick.AddPersistentListener(() => c.SendMessage(handler, value));
                }
        }
        return c.gameObject;
    }

    public static string Execute(string commandLine)
    {
        string[] words = commandLine.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        string cmd = words.Length == 0 ? "" : words[0].ToLowerInvariant();
        try
        {
            if (cmd == "show") Show();
            else if (cmd == "tap") Tap(words[1], words.Length > 2 ? int.Parse(words[2]) : 1);
            else if (cmd == "press" || cmd == "hold")
            {
                KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1], true);
                float seconds = cmd == "press" ? 0f : float.Parse(words[2], inv);
                Engine.SetKey(key, true);
                if (seconds > 0f) Engine.Run(seconds);
                else Engine.Step();
                Engine.SetKey(key, false);
                Engine.Step();
            }
            else if (cmd == "wait") Engine.Run(float.Parse(words[1], inv));
            else if (cmd != "" && cmd != "quit") Print("commands: show, tap NAME [N], press KEY, hold KEY SECONDS, wait SECONDS, quit");
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            Print("bad arguments: " + commandLine);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        if (Engine.QuitRequested) Print("Application.Quit");
        string s = output.ToString();
        output.Clear();
        return s;
    }

    static void Print(string line)
    {
        output.AppendLine(line);
        Echo?.WriteLine(line);
    }

    /// <summary>Active objects, each root's tree in order (views and dialogs sit under their managers).</summary>
    static IEnumerable<GameObject> Tree() => Engine.SceneObjects.Where(g => g.transform.parent == null).SelectMany(Walk);

    static IEnumerable<GameObject> Walk(GameObject g)
    {
        if (!g.activeInHierarchy) return Enumerable.Empty<GameObject>();
        return new[] { g }.Concat(Enumerable.Range(0, g.transform.childCount).SelectMany(i => Walk(g.transform.GetChild(i).gameObject)));
    }

    /// <summary>The active Buttons a tap can reach: an open dialog covers everything but itself.</summary>
    static List<Button> Buttons()
    {
        var dialogs = (List<BaseDialog>)Field(UnityEngine.Object.FindObjectOfType<DialogManager>(), "dialogStack");
        IEnumerable<GameObject> reach = dialogs?.Count > 0 ? Walk(dialogs[dialogs.Count - 1].gameObject) : Tree();
        return reach.Select(g => g.GetComponent<Button>()).Where(b => b != null).ToList();
    }

    /// <summary>Clicks the N-th reachable Button of that name, counted as show lists them; a non-interactable one does nothing.</summary>
    static void Tap(string name, int n)
    {
        List<Button> found = Buttons().Where(b => b.name == name).ToList();
        if (n < 1 || n > found.Count) { Print($"no button {name} #{n} ({found.Count} shown)"); return; }
        if (!found[n - 1].interactable) { Print($"{name} #{n} is not interactable"); return; }
        try { found[n - 1].onClick.Invoke(); }
        catch (Exception e) { Debug.LogException(e); }
        string sounds = Sounds(false);
        if (sounds != "") Print("sound: " + sounds);
        Engine.Run(1f);
    }

    /// <summary>Clips playing now: the looping music, or the one-shot sounds.</summary>
    static string Sounds(bool loop) => string.Join(", ", Engine.SceneObjects.SelectMany(g => g.GetComponents<AudioSource>())
        .Where(s => s.isPlaying && s.loop == loop).Select(s => s.clip.name));

    static object Field(object o, string name) => o?.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

    static void Show()
    {
        var view = (View)Field(UnityEngine.Object.FindObjectOfType<ViewManager>(), "currentView");
        var dialogs = (List<BaseDialog>)Field(UnityEngine.Object.FindObjectOfType<DialogManager>(), "dialogStack") ?? new List<BaseDialog>();
        DataManager data = UnityEngine.Object.FindObjectOfType<DataManager>();
        Print($"scene: {SceneManager.GetActiveScene().buildIndex}  view: {(view == null ? "-" : view.viewID.ToString())}  dialogs: " +
              $"{(dialogs.Count == 0 ? "-" : string.Join(", ", dialogs.Select(d => d.dialogID)))}  zeni: {data?.saveData?.zeni}  music: {Sounds(true)}");
        List<Button> buttons = Buttons();
        foreach (GameObject g in Tree())
        {
            string line = null;
            if (g.GetComponent<Text>() is Text text) line = g.name + ": " + text.text;
            if (g.GetComponent<Image>() is Image image) line = g.name + (image.sprite == null ? "" : " <" + image.sprite.name + ">");
            if (g.GetComponent<Button>() is Button b)
            {
                List<Button> same = buttons.Where(x => x.name == g.name).ToList();
                line = "[" + g.name + (same.Count > 1 && same.Contains(b) ? " #" + (same.IndexOf(b) + 1) : "") + "]" +
                       (b.interactable ? "" : " (off)") + (buttons.Contains(b) ? "" : " (behind dialog)");
            }
            if (g.GetComponent<BaseCharacter>() is BaseCharacter f && f.currentState != null)
                line = string.Format(inv, "{0} {1} lv{2}: {3}  HP {4}/{5}  KI {6:0}/{7:0}  at ({8:0.#}, {9:0.#})", f.GetType().Name,
                    f.currentPowerData.fighterName, f.currentPowerLevel, f.stateID, f.HP, f.maxHP, f.KI, f.maxKI, f.transform.position.x, f.transform.position.y);
            // Where a panel slides to (clones skipped: list items and views keep the offsets of their reparenting).
            if (g.transform is RectTransform rt && rt.anchoredPosition != Vector2.zero && !g.name.EndsWith("(Clone)"))
                line = (line ?? g.name) + string.Format(inv, " @({0:0.#}, {1:0.#})", rt.anchoredPosition.x, rt.anchoredPosition.y);
            if (line != null) Print(line);
        }
    }
}

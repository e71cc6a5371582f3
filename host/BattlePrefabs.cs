/*
 * Builds the battle's prefabs in code and registers each under a resource path, then builds the
 * Battle scene's root objects when that scene loads. Register must build the effects first,
 * because Fx and Fighter load them back by the same "Effects/" path while wiring each fighter.
 * Blast, Beam, Fighter and Map each return a fresh GameObject for Register to store. The layer
 * constants tie the pieces together: skills sit on SKILL, and each fighter's HITBOX sits on its
 * own layer while its opMask selects the other one.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The battle's prefabs (fighters, maps, effects, skills) and the Battle scene, as Unity would load them from
/// their files. Layers: 8 the player's hitbox, 9 the opponent's, 10 skills (so skills meet each other).
/// </summary>
public static class BattlePrefabs
{
    /// <summary>
    /// These are layer numbers, not masks; a mask is built as 1 &lt;&lt; layer, so P2_HITBOX gives
    /// 1 &lt;&lt; 9 = 512.
    /// </summary>
    const int P1_HITBOX = 8, P2_HITBOX = 9, SKILL = 10;

    public static void Register()
    {
        // The flag is set for the whole build and cleared at the end, set to false rather than
        // restored to an earlier value.
        Engine.BuildingAssets = true;

        // Plain effects (pooled, back to the pool after lifeTime; 0 = the code despawns them).
        foreach (var (name, life) in new (string, float)[] { ("Ghost", 0), ("Aura", 0), ("ChargeGround1", 0), ("ChargeGround2", 0),
                     ("TransformAura", 0), ("SuperAura", 0), ("JumpFx", 0.5f), ("MoveFx", 0.5f), ("SmokeFx", 1f), ("GroundSmash", 1f),
                     ("BlockFx", 0.3f), ("HitFx", 0.3f), ("HitHardFx", 0.5f), ("KiHitFx", 0.4f), ("BeamHitFx", 0.6f), ("KiBlastFx", 0.3f),
                     ("BeamPrepareFx", 1f), ("BeamAuraFx", 0.8f), ("CounterFx", 0.5f) })
        {
            var fx = new GameObject(name);
            fx.AddComponent<SpriteRenderer>();
            if (life > 0) fx.AddComponent<AutoDestroyFX>().lifeTime = life;
            // Only SmokeFx drifts, straight up at speed 40.
            if (name == "SmokeFx") { AutoMoveFX move = fx.AddComponent<AutoMoveFX>(); move.moveDirection = Vector3.up; move.speed = 40f; }
            // This runs before any fighter is built, since Fighter and Fx load these objects
            // through the same "Effects/" path.
            Resources.Register("Effects/" + name, fx);
        }

        Resources.Register("Skills/KiBlast", Blast<KiBlast>("KiBlast"));
        Resources.Register("Skills/CounterKi", Blast<CounterKi>("CounterKi"));
        // Kameha is slower and thicker than FingerBeam: speed 600 against 900, collider height 40
        // against 20.
        Resources.Register("Skills/Kameha", Beam<Kameha>("Kameha", 600f, 40f));
        Resources.Register("Skills/FingerBeam", Beam<FingerBeam>("FingerBeam", 900f, 20f));

        // The player sits on layer 8 and targets 9, and the NPC mirrors it, so the player's opMask
        // is 1 << 9 = 512 and the NPC's is 1 << 8 = 256.
        Resources.Register(GameConfig.PLAYER_PREFAB_PATH, Fighter<PlayerControl>("PLAYER", P1_HITBOX, P2_HITBOX));
        Resources.Register(GameConfig.NPC_PREFAB_PATH, Fighter<NpcControl>("AI", P2_HITBOX, P1_HITBOX));

        // One map per ConfigBattleMap row; the second and later ones are narrower.
        var maps = Resources.Load<ConfigBattleMap>("Config/ConfigBattleMap").records;
        // With no records no map is registered; otherwise the first map gets half-width 600
        // (bounds -600..600) and every later one gets 500.
        for (int i = 0; i < maps.Count; i++)
            Resources.Register(string.Format(GameConfig.MAP_PATH, maps[i].prefab), Map(maps[i].prefab, i == 0 ? 600f : 500f));

        Engine.BuildingAssets = false;
    }

    static GameObject Blast<T>(string name) where T : BaseSkill
    {
        // A 16 x 16 box on the SKILL layer lets blasts meet other skills.
        var go = new GameObject(name) { tag = "KI_BLAST", layer = SKILL };
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<BoxCollider2D>().size = new Vector2(16f, 16f);
        go.AddComponent<T>();
        return go;
    }

    static GameObject Beam<T>(string name, float speed, float height) where T : BaseSkill
    {
        var go = new GameObject(name) { tag = "KI_BEAM", layer = SKILL };
        go.AddComponent<BoxCollider2D>().size = new Vector2(1f, height);
        Sprite part = Resources.Load<Sprite>("Skills/beam");
        // Three children share one sprite, and their order start, mid, end is what indexes 0, 1
        // and 2 below rely on.
        Transform[] points = Array.ConvertAll(new[] { "start", "mid", "end" }, n =>
        {
            SpriteRenderer r = Build.Child<SpriteRenderer>(go.transform, n);
            r.sprite = part;
            return r.transform;
        });
        T skill = go.AddComponent<T>();
        // Only Kameha and FingerBeam receive speed, height and points; any other BaseSkill type
        // keeps its defaults.
        if (skill is Kameha k) { k.moveSpeed = speed; k.height = height; k.startPoint = points[0]; k.midPoint = points[1]; k.endPoint = points[2]; }
        if (skill is FingerBeam f) { f.moveSpeed = speed; f.height = height; f.startPoint = points[0]; f.midPoint = points[1]; f.endPoint = points[2]; }
        return go;
    }

    static FighterEffectItem Fx(string name, float y = 0f) =>
        new FighterEffectItem { prefab = Resources.Load<Transform>("Effects/" + name), offset = new Vector3(0f, y, 0f) };

    /// <summary>Root with the control, its effects, sound, animator and mover; BODY first (effects anchor on child 0);
    /// HITBOX on the fighter's own hitbox layer, opMask the other one.</summary>
    static GameObject Fighter<T>(string name, int ownLayer, int opLayer) where T : BaseCharacter
    {
        var go = new GameObject(name);
        SpriteRenderer body = Build.Child<SpriteRenderer>(go.transform, "BODY");
        GhostEffect ghost = body.gameObject.AddComponent<GhostEffect>();
        ghost.spriteRenderer = body;
        // The same Ghost prefab goes to GhostEffect here and to FighterEffectSpam below.
        ghost.ghostPrefabs = Resources.Load<Transform>("Effects/Ghost");

        T control = go.AddComponent<T>();
        control.opMask = 1 << opLayer;
        // The check is made on the added component, so only an NpcControl fighter gets an
        // AIControl.
        if (control is NpcControl) go.AddComponent<AIControl>();

        FighterEffectSpam spam = go.AddComponent<FighterEffectSpam>();
        spam.ghostPrefab = ghost.ghostPrefabs;
        spam.auraPrefab = Fx("Aura");
        // Ground effects sit 40 units below the fighter's centre; the others use offset 0.
        spam.chargeKiGround1Prefab = Fx("ChargeGround1", -40f);
        spam.chargeKiGround2Prefab = Fx("ChargeGround2", -40f);
        spam.tranformAuraPrefab = Fx("TransformAura");
        spam.superAuraFx = Fx("SuperAura");
        spam.jumpFXPrefab = Fx("JumpFx", -40f);
        spam.moveFXPrefab = Fx("MoveFx", -40f);
        spam.smokeFXPrefab = Fx("SmokeFx", -40f);
        spam.groundSmash = Fx("GroundSmash", -40f);
        spam.blockFxPrefab = Fx("BlockFx");

        go.AddComponent<AudioHandle>();
        go.AddComponent<Animator>();
        go.AddComponent<FighterMoveController2D>();

        // HITBOX is added after BODY, so BODY stays child 0.
        HitboxArea hitbox = Build.Child<HitboxArea>(go.transform, "HITBOX");
        hitbox.gameObject.layer = ownLayer;
        hitbox.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(40f, 80f);
        // A 40 x 80 box on the fighter's own layer is what the opponent's opMask finds; parent
        // points back to the control that owns it.
        hitbox.parent = control;
        return go;
    }

    /// <summary>Bounds +-halfWidth wide, from the ground line (fighters' centres) -150 up to 300; spawns 200 off centre.</summary>
    static GameObject Map(string name, float halfWidth)
    {
        var go = new GameObject(name) { tag = "MAP" };
        MapInfo map = go.AddComponent<MapInfo>();
        map.left = -halfWidth;
        map.right = halfWidth;
        map.ground = -150f;
        map.sky = 300f;
        map.p1SpawmPoint = Build.Child(go.transform, "P1Spawn").transform;
        map.p1SpawmPoint.localPosition = new Vector3(-200f, -150f, 0f);
        map.p2SpawmPoint = Build.Child(go.transform, "P2Spawn").transform;
        map.p2SpawmPoint.localPosition = new Vector3(200f, -150f, 0f);
        // The background scrolls at 0.02 and the clouds at 0.05.
        Build.Child<SpriteRenderer>(go.transform, "Background").gameObject.AddComponent<Parallax>().speed = 0.02f;
        Build.Child<SpriteRenderer>(go.transform, "Clouds").gameObject.AddComponent<ScrollTexture>().scrollSpeed = 0.05f;
        return go;
    }

    /// <summary>InGameManager, InGameGUI (hubs, FX images, menu and push buttons) and the camera handle.</summary>
    public static void BuildBattleScene()
    {
        // A null parent makes each of these a root object of the scene.
        Build.Child<InGameManager>(null, "InGameManager");

        InGameGUI gui = Build.Child<InGameGUI>(null, "InGameGUI");
        gui.p1Hub = Hub(gui.transform, "P1");
        gui.p2Hub = Hub(gui.transform, "P2");
        // The ready and fight images start active but at scale 0, while KO, win and lose start
        // inactive.
        gui.readyImg = Img(gui.transform, "readyImg", true);
        gui.fightImg = Img(gui.transform, "fightImg", true);
        gui.koImg = Img(gui.transform, "koImg", false);
        gui.winImg = Img(gui.transform, "winImg", false);
        gui.loseImg = Img(gui.transform, "loseImg", false);
        Button menu = Build.Child<Button>(gui.transform, "OnPause");
        // This is a persistent listener, wired as the inspector would; the menu and push buttons
        // then start hidden.
        menu.onClick.AddPersistentListener(gui.OnPause);
        gui.menuBtn = menu.gameObject;
        gui.menuBtn.SetActive(false);
        gui.pushBtn = Build.Child<Button>(gui.transform, "pushBtn").gameObject;
        gui.pushBtn.SetActive(false);

        CameraFxHandle cam = Build.Child<CameraFxHandle>(null, "CameraFxHandle");
        cam.cameraTrans = Build.Child(null, "Main Camera").transform;
        // The camera sits at the origin in x and y, 10 units toward negative z, in front of
        // sprites at z 0.
        cam.cameraTrans.position = new Vector3(0f, 0f, -10f);
    }

    /// <summary>The FX images grow from scale 0 when their effect runs.</summary>
    static Transform Img(Transform parent, string name, bool active)
    {
        Image img = Build.Child<Image>(parent, name);
        img.transform.localScale = Vector3.zero;
        img.gameObject.SetActive(active);
        return img.transform;
    }

    static Hub Hub(Transform parent, string side)
    {
        // Children carry the side prefix; for example, side "P1" gives P1Hub with P1_HPBar and
        // P1_HP.
        Hub hub = Build.Child<Hub>(parent, side + "Hub");
        hub.avatar = Build.Child<Image>(hub.transform, side + "_Avatar");
        hub.hpBar = Build.Child<Image>(hub.transform, side + "_HPBar");
        hub.kiBar = Build.Child<Image>(hub.transform, side + "_KIBar");
        hub.hpText = Build.Child<Text>(hub.transform, side + "_HP");
        hub.kiText = Build.Child<Text>(hub.transform, side + "_KI");
        return hub;
    }
}

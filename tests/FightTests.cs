using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The fight: a battle reached through the pickers, fought with the keys; then the rules of its parts.
/// Training keeps the opponent idle; versus runs are seeded at the first fighting frame, so the opponent's moves repeat.</summary>
public class FightTests : GameTest
{
    const int VERSUS = 1, TRAINING = 4;
    static PlayerControl P => Object.FindObjectOfType<PlayerControl>();
    static NpcControl Npc => Object.FindObjectOfType<NpcControl>();

    /// <summary>Seeds Random with 0, picks through the menus and runs until both fighters have started, then seeds it with seed.</summary>
    void Fight(int mode, int seed = 0)
    {
        UnityEngine.Random.InitState(0);
        Run("tap OnStartGame", "tap OnSelectMode " + mode, "tap OnGo", "tap OnP1ChooseDone", "tap OnP2ChooseDone");
        for (int i = 0; i < 900 && P?.currentState?.ID != StateID.IdleStateID; i++) Engine.Step();
        UnityEngine.Random.InitState(seed);
    }

    /// <summary>Runs frame by frame for that long and returns each value of probe that differs from the frame before.</summary>
    static List<string> Watch(float seconds, Func<string> probe)
    {
        var seen = new List<string>();
        for (int i = 0; i < (int)Math.Round(seconds * 60f); i++)
        {
            Engine.Step();
            string s = probe();
            if (seen.Count == 0 || seen[seen.Count - 1] != s) seen.Add(s);
        }
        return seen;
    }

    static void Key(KeyCode key, bool down) => Engine.SetKey(key, down);
    static int Active(string prefab) => Engine.SceneObjects.Count(g => g.activeInHierarchy && g.name == prefab + "(Clone)");
    static string At(BaseCharacter f) => $"{f.transform.position.x:0.#}, {f.transform.position.y:0.#}";

    // ---- played through the pickers and keys ----

    [Fact]
    public void PickersOpenTheFightOnTheChosenMapWithBothFightersAtTheirSpawnPoints()
    {
        string prepare = Run("tap OnStartGame", "tap OnSelectMode 1", "tap OnGo", "tap OnChangeStage", "tap OnP1ChooseDone", "tap OnP2ChooseDone", "show");
        Assert.Contains("view: PrepareFightView", prepare);
        Assert.Contains("p1Image <ember>", prepare);
        Assert.Contains("p2Image <frost>", prepare);

        InGameGUI gui = null;
        var fx = new List<string>();
        for (int i = 0; i < 900 && P?.currentState?.ID != StateID.IdleStateID; i++)
        {
            Engine.Step();
            gui = gui ?? Object.FindObjectOfType<InGameGUI>();
            if (gui != null && gui.readyImg.gameObject.activeSelf && gui.readyImg.localScale.x == 1f) fx.Add("ready");
            if (gui != null && gui.fightImg.gameObject.activeSelf && gui.fightImg.localScale.x == 1f) fx.Add("fight");
        }
        Assert.Equal(new[] { "ready", "fight" }, fx.Distinct());
        Assert.StartsWith(ConfigDataManager.configBattleMap.records[1].prefab, GameObject.FindGameObjectWithTag("MAP").name);

        string battle = Run("show");
        Assert.Contains("PlayerControl Base lv0: IdleStateID  HP 500/500  KI 50/100  at (-200, -150)", battle);
        Assert.Contains("NpcControl Base lv0: IdleStateID  HP 500/500  KI 50/100  at (200, -150)", battle);
        Assert.Contains("P1_Avatar <ember>", battle);
        Assert.Contains("P2_HP: 500/500", battle);
        Assert.Contains("[OnPause]", battle);
        string later = Run("wait 1", "show");
        Assert.DoesNotContain("readyImg", later);
        Assert.DoesNotContain("fightImg", later);
    }

    [Fact]
    public void MoveKeysMoveThePlayerInsideTheMapFacingTheOpponent()
    {
        Fight(TRAINING);
        Key(KeyCode.D, true);
        Run("wait 0.5");
        Assert.Equal((StateID.MoveStateID, "-74.3, -150"), (P.stateID, At(P))); // 260 a second, from the second frame on
        Key(KeyCode.D, false);
        Run("wait 0.1");
        Assert.Equal((StateID.IdleStateID, "-74.3, -150"), (P.stateID, At(P)));
        Assert.Equal(1f, P.bodyTrans.localScale.x);

        Run("hold D 3");
        Assert.True(P.transform.position.x > Npc.transform.position.x);
        Assert.Equal(-1f, P.bodyTrans.localScale.x);
        Assert.Equal("600, -150", At(P));
        Run("hold W 3");
        Assert.Equal("600, 300", At(P));
        Run("hold A 6", "hold S 3");
        Assert.Equal("-600, -150", At(P));
        Assert.Equal(1f, P.bodyTrans.localScale.x);
    }

    [Fact]
    public void ComboPlaysFourStepsThatTakeHpFromTheOpponentAndGiveKi()
    {
        Fight(VERSUS, 3); // the opponent charges KI at first
        Run("hold D 1.2");
        var steps = new List<string>();
        for (int i = 0; i < 4; i++)
        {
            Run("press J");
            steps.Add(P.animator.currentState);
            Run("wait 0.2");
        }
        Assert.Equal(new[] { "ATK_COMBO_0", "ATK_COMBO_1", "ATK_COMBO_2", "ATK_COMBO_3" }, steps);
        Run("wait 0.3");
        Assert.Equal((450, 70f, 500), (Npc.HP, P.KI, P.HP)); // 10 + 10 + 12 + 18; 5 KI a landed step
        Assert.Contains("P2_HP: 450/500", Run("show"));
    }

    [Fact]
    public void HoldingKBlocksTheOpponentsComboAndACounterStanceStrikesBack()
    {
        Fight(VERSUS, 5); // the opponent walks up and attacks with a combo
        Key(KeyCode.K, true);
        List<string> blocking = Watch(2.5f, () => $"{Npc.stateID} {P.stateID} {P.HP} {Active("BlockFx") > 0}");
        Key(KeyCode.K, false);
        Assert.Contains("AtkComboStateID BlockStateID 500 True", blocking);
        Assert.All(blocking, s => Assert.Contains(" BlockStateID 500 ", s));

        HostApp.Boot(saveDir);
        Fight(VERSUS, 5);
        Run("wait 1", "press L", "press K");
        List<string> counter = Watch(1f, () => $"{P.animator.currentState} {Npc.stateID} {Npc.HP} {Active("CounterKi")}");
        Assert.Equal(new[] { "COUNTER_PREPARE MoveStateID 500 0", "COUNTER_PREPARE AtkComboStateID 500 0", "COUNTER HitHardStateID 485 0",
            "COUNTER HitHardStateID 485 1", "COUNTER HitNormalStateID 475 0" }, counter.Take(5)); // COUNTER 15, then its ki shot 10
        Assert.Equal(500, P.HP);
    }

    [Fact]
    public void DashTeleportsBehindTheOpponentAndStrikesWhileKiLasts()
    {
        Fight(TRAINING);
        Run("press I");
        Assert.Equal(25f, P.KI);
        List<string> dash = Watch(0.6f, () => $"{P.animator.currentState} {Npc.stateID} {At(P)}");
        Assert.Equal(new[] { "DASH IdleStateID -200, -150", "DASH_ATK_BACK IdleStateID 250, -150", "DASH_ATK_BACK HitHardStateID 250, -150",
            "IDLE HitHardStateID 250, -150" }, dash); // 50 past the opponent, at its 0.15 s wait

        Run("wait 0.5", "press U", "wait 1");
        Assert.Equal(15f, P.KI);
        string spent = At(P);
        Run("press I");
        Assert.Equal((StateID.IdleStateID, spent, 15f), (P.stateID, At(P), P.KI)); // 25 KI a dash
    }

    [Fact]
    public void HoldingLFillsKiAndChargingAtFullKiTransformsToTheNextLevel()
    {
        Fight(TRAINING); // the player's fighter has two power levels
        Key(KeyCode.L, true);
        Run("wait 1");
        Assert.Equal((StateID.ChargeEnergyStateID, "CHARGE"), (P.stateID, P.animator.currentState));
        Assert.InRange(P.KI, 76f, 79f); // 40 a second after the 0.3 s startup
        Run("wait 1");
        Assert.Equal((100f, "IDLE"), (P.KI, P.animator.currentState));
        Key(KeyCode.L, false);
        Run("wait 0.1");
        Assert.Equal(StateID.IdleStateID, P.stateID);

        Run("press L");
        Assert.Equal("TRANSFORM", P.animator.currentState);
        string shown = Run("show");
        Assert.Contains("PlayerControl Awakened lv1: ChargeEnergyStateID  HP 700/700  KI 50/100", shown);
        Assert.Contains("P1_HP: 700/700", shown);
        Run("wait 1.4");
        Assert.Equal(StateID.ChargeEnergyStateID, P.stateID); // held for the 1.5 s transform
        Run("wait 0.2");
        Assert.Equal(StateID.IdleStateID, P.stateID);
    }

    [Fact]
    public void KiBlastFliesIntoTheOpponentAndTwoBlastsDestroyEachOther()
    {
        Fight(VERSUS, 3); // the opponent charges KI at first
        Run("press U");
        Assert.Equal(40f, P.KI);
        List<string> shot = Watch(1.2f, () => $"{Active("KiBlast")} {Npc.stateID} {Npc.HP}");
        Assert.Equal(new[] { "0 ChargeEnergyStateID 500", "1 ChargeEnergyStateID 500", "0 HitNormalStateID 492" }, shot.Take(3));
        Assert.Contains("P2_HP: 492/500", Run("show"));

        HostApp.Boot(saveDir);
        Fight(TRAINING);
        Run("press U");
        Npc.ChangeState(Npc.normalMoveState); // the opponent fires back at once
        List<string> both = Watch(1f, () => $"{Active("KiBlast")} {P.stateID == StateID.HitNormalStateID || Npc.stateID == StateID.HitNormalStateID}");
        Assert.Equal(new[] { "2 False", "0 False" }, both.Skip(both.Count - 2)); // gone in the middle, well before their 5 s life; nobody hit
    }

    [Fact]
    public void ChargingThenJStrikesAndChargingThenUFiresABeamOfChipHitsAndAFinalHit()
    {
        Fight(VERSUS, 3); // the opponent charges KI at first
        Run("hold D 1", "press L", "press J");
        List<string> strong = Watch(1f, () => $"{P.animator.currentState} {Npc.HP}");
        Assert.Equal(new[] { "SUPER_PUSH 500", "SUPER_ATK 495", "SUPER_ATK 460", "IDLE 460" }, strong); // the push lands 5, the blow 35
        Assert.InRange(P.transform.position.x, 120f, 160f); // pushed forward, stopped short of the opponent at 200

        HostApp.Boot(saveDir);
        Fight(VERSUS, 3);
        Run("hold L 0.6", "press L");
        float ki = P.KI;
        Run("press U");
        Assert.Equal(ki - 60f, P.KI);
        List<string> beam = Watch(3.5f, () => $"{P.animator.currentState} {Active("Kameha")} {Npc.HP}");
        Assert.Equal(new[] { "ULTIMATE_PREPARE 0 500", "ULTIMATE_MOVE 1 500", "ULTIMATE_MOVE 1 496", "ULTIMATE_MOVE 1 492", "ULTIMATE_MOVE 1 488",
            "ULTIMATE_MOVE 1 484", "ULTIMATE_MOVE 1 480", "ULTIMATE_MOVE 1 440", "IDLE 0 440" }, beam); // five chip hits of 4, then 40
    }

    [Fact]
    public void HitsKnockBackAndStunAndZeroHpKillsOnceAndTheFighterFallsToTheGround()
    {
        Fight(VERSUS, 5); // the opponent walks up and lands a combo
        List<string> hits = Watch(2.8f, () => $"{P.stateID} {P.HP}");
        Assert.Equal(new[] { "IdleStateID 500", "HitNormalStateID 490", "HitNormalStateID 480", "HitNormalStateID 468", "HitHardStateID 450",
            "IdleStateID 450" }, hits);
        Assert.True(P.transform.position.x < -280f); // knocked back away from the opponent

        Run("hold W 1");
        HitData blow = Npc.GetHitData(HitDataIndexName.SUPER_ATK);
        for (int i = 0; i < 20 && !P.isDead; i++) P.OnGetHit(blow, P.transform.position);
        P.OnGetHit(blow, P.transform.position);
        Assert.Equal((0, StateID.NullStateID, "FALL"), (P.HP, P.stateID, P.animator.currentState));
        Assert.True(P.transform.position.y > -100f);
        float x = P.transform.position.x;
        List<string> fall = Watch(1f, () => $"{P.animator.currentState} {P.moveHandler.isGrounded}");
        Assert.Equal(new[] { "FALL False", "DEAD True" }, fall);
        Assert.True(P.transform.position.x < x - 100f); // facing right, it falls back to the left
        Assert.Equal(StateID.WinStateID, Npc.stateID);
        string shown = Run("show");
        Assert.Single(shown.Split('\n'), l => l.Contains("oEndGame"));
        Assert.Contains("P1_HP: 0/500", shown);
    }

    // ---- the rules they rest on ----

    [Fact]
    public void KiAndHpStayInRangeOnTheHubAndTrainingTakesNoHp()
    {
        Fight(VERSUS);
        P.KI = 150f;
        Assert.Contains("P1_KI: 100/100", Run("show"));
        P.KI = -20f;
        P.HP = 900;
        Assert.Equal((0f, 500, false), (P.KI, P.HP, P.isDead));
        Assert.Contains("P1_KI: 0/100", Run("show"));

        HostApp.Boot(saveDir);
        Fight(TRAINING);
        P.OnGetHit(Npc.GetHitData(HitDataIndexName.SUPER_ATK), P.transform.position);
        Npc.OnGetHit(P.GetHitData(HitDataIndexName.SUPER_ATK), Npc.transform.position);
        Assert.Equal((500, 500, StateID.HitNormalStateID, StateID.HitNormalStateID), (P.HP, Npc.HP, P.stateID, Npc.stateID));
    }

    [Fact]
    public void TheMoverKeepsToTheMapStopsAttackLungesShortAndPicksADashSpotInside()
    {
        Fight(TRAINING);
        FighterMoveController2D m = P.moveHandler;
        m.move(new Vector2(0f, 100f));
        Assert.Equal(("-200, -50", false, false), (At(P), m.isGrounded, m.becameGroundedThisFrame));
        m.move(new Vector2(0f, -500f));
        Assert.Equal(("-200, -150", true, true), (At(P), m.isGrounded, m.becameGroundedThisFrame));
        Engine.Step();
        Assert.False(m.becameGroundedThisFrame);

        m.moveATK(new Vector2(1000f, 0f));
        Assert.Equal("160, -150", At(P)); // minGap 40 short of the opponent at 200
        m.moveATK(new Vector2(-100f, 0f));
        Assert.Equal("60, -150", At(P)); // away from it: no stop

        Vector2 spot = m.CalDashPosition(Npc.transform.position);
        Assert.Equal((50f, 0f), (spot.x, spot.y)); // behind it
        Npc.transform.position = new Vector3(580f, -150f, 0f);
        spot = m.CalDashPosition(Npc.transform.position);
        Assert.Equal((-50f, 0f), (spot.x, spot.y)); // behind would leave the map: in front
    }

    [Fact]
    public void PlayerStatesFollowTheKeysByPriorityTimingAndKiCost()
    {
        Fight(TRAINING);
        Key(KeyCode.K, true);
        Run("press J");
        Assert.Equal(StateID.BlockStateID, P.stateID); // block before attack
        Key(KeyCode.K, false);
        Run("wait 0.1");
        Assert.Equal(StateID.IdleStateID, P.stateID);

        Key(KeyCode.D, true);
        Run("press J");
        Assert.Equal(StateID.AtkComboStateID, P.stateID); // attack before move
        Run("press J", "wait 0.5");
        Assert.Equal(StateID.MoveStateID, P.stateID); // a J before changeTime does not chain; the combo ends into the held move
        Key(KeyCode.D, false);

        Run("press L", "wait 0.2");
        Assert.Equal(StateID.ChargeEnergyStateID, P.stateID); // released during the 0.3 s startup
        Run("wait 0.2");
        Assert.Equal(StateID.IdleStateID, P.stateID);

        Run("press L");
        Key(KeyCode.K, true);
        Run("wait 0.3");
        Assert.Equal(StateID.CounterStateID, P.stateID);
        Run("wait 0.4");
        Assert.Equal(StateID.BlockStateID, P.stateID); // an unanswered counter ends into the held block
        Key(KeyCode.K, false);

        Run("wait 0.1", "press I", "wait 1", "press I", "wait 1");
        Assert.Equal(0f, P.KI);
        Run("press U");
        Assert.Equal(StateID.IdleStateID, P.stateID); // a ki blast costs 10
        Run("press L", "press U");
        Assert.Equal(StateID.ChargeEnergyStateID, P.stateID); // a beam costs 60
    }

    [Fact]
    public void PowerUpRaisesHpByTheMaxHpGapAndTheTopLevelStays()
    {
        Fight(VERSUS);
        P.OnGetHit(Npc.GetHitData(HitDataIndexName.SUPER_ATK), P.transform.position);
        P.PowerUpLevel();
        Assert.Equal((1, "Awakened", 700, 665, 8), (P.currentPowerLevel, P.currentPowerData.fighterName, P.maxHP, P.HP, P.def)); // 465 + 200
        P.PowerUpLevel();
        Assert.Equal((1, 700, 665), (P.currentPowerLevel, P.maxHP, P.HP));

        P.KI = P.maxKI;
        P.ChangeState(P.chargeEnergyState);
        Assert.Equal((1, 100f, "IDLE"), (P.currentPowerLevel, P.KI, P.animator.currentState)); // full KI at the top: nothing to charge
        Run("wait 0.1");
        Assert.Equal(StateID.IdleStateID, P.stateID); // and with L not held it is back to idle
    }

    [Fact]
    public void PlayerHitsLandAreBlockedOrCounteredByTheOpponentsState()
    {
        Fight(VERSUS);
        Vector3 at = Npc.transform.position;
        P.currentHitDataIndex = HitDataIndexName.ATK_COMBO_0;
        P.ChangeState(P.atkComboState[0]);
        P.hitOpponent(at);
        P.ChangeState(P.idleState);
        Assert.Equal((490, StateID.HitNormalStateID, 55f), (Npc.HP, Npc.stateID, P.KI)); // a landed combo step gives 5 KI
        Assert.Equal(1, Active("HitFx"));

        Npc.ChangeState(Npc.blockState);
        P.ChangeState(P.atkComboState[0]);
        P.hitOpponent(at);
        P.ChangeState(P.idleState);
        Assert.Equal((490, StateID.BlockStateID, 55f), (Npc.HP, Npc.stateID, P.KI));
        Assert.Equal(1, Active("BlockFx"));

        P.currentHitDataIndex = HitDataIndexName.SUPER_ATK;
        P.hitOpponent(at);
        Assert.Equal((455, StateID.HitNormalStateID), (Npc.HP, Npc.stateID)); // a broken hit goes through the block

        Npc.ChangeState(Npc.counterState);
        P.currentHitDataIndex = HitDataIndexName.ATK_COMBO_0;
        P.hitOpponent(at);
        Assert.Equal((455, 485, StateID.HitHardStateID), (Npc.HP, P.HP, P.stateID)); // countered: the player takes COUNTER

        Npc.ChangeState(Npc.atkComboState[0]);
        P.ChangeState(P.superMoveState);
        P.currentHitDataIndex = HitDataIndexName.SUPER_ATK;
        P.hitOpponent(at);
        Assert.Equal(455, Npc.HP); // a strong attack does not land on an opponent in a combo

        Npc.transform.position = new Vector3(-400f, 100f, 0f); // in the air, facing right at the player
        Npc.UpdateFacingEnemy();
        while (!Npc.isDead) Npc.OnGetHit(P.GetHitData(HitDataIndexName.SUPER_ATK), at);
        Run("wait 1");
        Assert.Equal(("DEAD", true), (Npc.animator.currentState, Npc.transform.position.x < -500f)); // it falls back to the left
    }

    [Fact]
    public void PlayerTakesHitsByItsState()
    {
        Fight(VERSUS);
        Vector3 at = P.transform.position;
        P.ChangeState(P.blockState);
        P.OnGetHit(Npc.GetHitData(HitDataIndexName.ATK_COMBO_3), at);
        Assert.Equal((500, StateID.BlockStateID), (P.HP, P.stateID)); // a hard hit is blocked too
        P.OnGetHit(Npc.GetHitData(HitDataIndexName.SUPER_ATK), at);
        Assert.Equal((465, StateID.HitNormalStateID), (P.HP, P.stateID));
        Run("wait 0.5");
        P.OnGetHit(Npc.GetHitData(HitDataIndexName.ATK_COMBO_0), at);
        Run("wait 0.3");
        P.OnGetHit(Npc.GetHitData(HitDataIndexName.ATK_COMBO_0), at);
        Run("wait 0.3");
        Assert.Equal((445, StateID.HitNormalStateID), (P.HP, P.stateID)); // each hit restarts the 0.35 s stun
        Run("wait 0.1");
        Assert.Equal(StateID.IdleStateID, P.stateID);
    }

    /// <summary>Charges to 60+ KI and fires the beam (the charge state takes U during its startup).</summary>
    void Beam() => Run("hold L 0.6", "press L", "press U");

    [Fact]
    public void BeamsClashUntilPushBtnTapsWinAndTheWinningBeamLands()
    {
        Fight(TRAINING);
        Beam();
        Npc.ChangeState(Npc.ultimateMoveState); // the opponent answers with its own beam
        GameObject push = SingletonMono<InGameGUI>.I.pushBtn;
        Func<string> probe = () => $"{Active("Kameha")} {push.activeSelf} {P.stateID} {Npc.stateID}";
        Assert.Equal("2 True UltimateMoveStateID UltimateMoveStateID", Watch(2.5f, probe).Last()); // held while they meet
        Run("tap pushBtn", "tap pushBtn");
        Assert.Equal("2 True UltimateMoveStateID UltimateMoveStateID", probe());
        Run("tap pushBtn", "tap pushBtn");
        Assert.Equal("1 True UltimateMoveStateID HitNormalStateID", probe()); // the opponent's beam gave way
        List<string> end = Watch(3f, probe);
        Assert.Equal(new[] { "1 True UltimateMoveStateID HitNormalStateID", "1 False UltimateMoveStateID HitHardStateID", "0 False IdleStateID HitHardStateID",
            "0 False IdleStateID IdleStateID" }, end);
    }

    [Fact]
    public void FingerBeamHitsEachTargetOnce()
    {
        Fight(TRAINING);
        Key(KeyCode.L, true);
        Run("wait 2");
        Key(KeyCode.L, false);
        Run("wait 0.1", "press L", "wait 1.6"); // to the second level, whose beam is the FingerBeam
        Beam();
        List<string> beam = Watch(3.5f, () => $"{P.animator.currentState} {Active("FingerBeam")} {Npc.stateID}");
        Assert.Equal(new[] { "ULTIMATE_PREPARE 0 IdleStateID", "ULTIMATE_MOVE 1 IdleStateID", "ULTIMATE_MOVE 1 HitHardStateID",
            "ULTIMATE_MOVE 1 IdleStateID", "IDLE 0 IdleStateID" }, beam); // still over the opponent after its stun, no second hit
    }

    [Fact]
    public void ABeamStopsKiBlastsAndABlastThatMissesIsGoneAfterItsLife()
    {
        Fight(TRAINING);
        Beam();
        Run("wait 0.9");
        Npc.ChangeState(Npc.normalMoveState); // a blast into the growing beam
        Assert.Equal(new[] { "0 UltimateMoveStateID", "1 UltimateMoveStateID", "0 UltimateMoveStateID" }, Watch(1f, () => $"{Active("KiBlast")} {P.stateID}"));

        HostApp.Boot(saveDir);
        Fight(TRAINING);
        Run("press U", "wait 0.2");
        Npc.transform.position = new Vector3(200f, 250f, 0f); // out of the blast's line
        Run("wait 4.5");
        Assert.Equal(1, Active("KiBlast"));
        Run("wait 0.5");
        Assert.Equal((0, StateID.IdleStateID), (Active("KiBlast"), Npc.stateID));
    }
}

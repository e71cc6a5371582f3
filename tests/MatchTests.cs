/*
 * Plays whole matches through the menus and checks what surrounds the fight: end effects, reward
 * and claim, pause, replay, survival, training, unlocks and ads. After that, rule tests call
 * GameManager, DataManager, ViewManager, DialogManager and a config table directly. Battle writes
 * the saved difficulty, taps from the main menu into a fight and waits until it runs. WinByCombos,
 * LoseIdle and KO then settle the outcome, and "wait" plus "show" reach the reward view. The
 * GameManager and DataManager singletons carry state between matches within one test, such as
 * zeni, unlocks, the reward video count and the chosen fighters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The match around the fight: end, reward, pause, replay, survival, training, unlocks, ads; then the rules under them.</summary>
public class MatchTests : GameTest
{
    static GameManager GM => SingletonMono<GameManager>.I;
    static DataManager Data => SingletonMono<DataManager>.I;
    static PlayerControl P => UnityEngine.Object.FindObjectOfType<PlayerControl>();
    /// <summary>The opponent now fighting (in survival the old one lingers a while after the new one comes).</summary>
    static NpcControl Npc => Engine.SceneObjects.Select(g => g.GetComponent<NpcControl>()).Where(n => n != null)
        .OrderBy(n => n.isDead).FirstOrDefault();
    /// <summary>
    /// The camera's x is compared with the fighters' x to tell which fighter the end effects are
    /// centred on.
    /// </summary>
    static float CameraX => SingletonMono<CameraFxHandle>.I.cameraTrans.position.x;

    /// <summary>Mode 1 versus / 4 training (versus picker), 2 arcade / 3 survival (fighter picker, 1st fighter); returns once the fight starts.</summary>
    string Battle(GameDifficult difficulty, int mode, int seed = -1)
    {
        // The difficulty is written into the save data before the menus open, so the mode picker
        // starts from it.
        Data.saveData.gameDifficult = difficulty;
        Run("tap OnStartGame", "tap OnSelectMode " + mode, "tap OnGo");
        // The seed is set before the fighter taps, so a seed from SeedPicking decides which
        // opponent is drawn.
        if (seed >= 0) UnityEngine.Random.InitState(seed);
        // Versus and training keep the default picks; arcade and survival choose slot 1 and then
        // tap OnFight.
        Run(mode == 1 || mode == 4 ? new[] { "tap OnP1ChooseDone", "tap OnP2ChooseDone" } : new[] { "tap BTN_CHOOSE 1", "tap OnFight" });
        for (int i = 0; i < 100 && !Run("show").Contains("[OnPause]"); i++) Run("wait 0.1");
        return Run("show");
    }

    /// <summary>
    /// Four J presses 0.2 s apart chain the combo's steps; the last 0.3 s lets the final step
    /// finish.
    /// </summary>
    static readonly string[] Combo = { "press J", "wait 0.2", "press J", "wait 0.2", "press J", "wait 0.2", "press J", "wait 0.3" };

    /// <summary>The player walks up to the opponent and attacks with combos until it falls.</summary>
    void WinByCombos()
    {
        // Each of up to 1500 rounds either walks toward the opponent for 0.2 s while more than 60
        // units away, or plays the combo; commands are skipped once the opponent is dead, so no
        // input follows the KO.
        for (int i = 0; i < 1500 && !Npc.isDead; i++)
        {
            float dx = Npc.transform.position.x - P.transform.position.x;
            string[] act = Mathf.Abs(dx) > 60 ? new[] { dx > 0 ? "hold D 0.2" : "hold A 0.2" } : Combo;
            foreach (string command in act) if (!Npc.isDead) Run(command);
        }
        Assert.True(Npc.isDead && !P.isDead);
    }

    /// <summary>The player stands still until the opponent beats it; the log and the screen up to the reward view.</summary>
    string LoseIdle()
    {
        string log = "";
        // Waits one second at a time, at most 120 times, collecting the output log; the 8 s after
        // that reach the end-of-match view.
        for (int i = 0; i < 120 && !P.isDead; i++) log += Run("wait 1");
        return log + Run("wait 8", "show");
    }

    /// <summary>A KO with the attacker's own hit data (SUPER_ATK breaks any block), landed at once.</summary>
    static void KO(BaseCharacter victim)
    {
        while (!victim.isDead) victim.OnGetHit(victim._oppenent.GetHitData(HitDataIndexName.SUPER_ATK), victim.transform.position);
    }

    // ---- played end to end ----

    [Fact]
    public void WinRunsTheEffectsShowsTheRewardAndClaimAddsIt()
    {
        Battle(GameDifficult.EASY, 1, seed: 3);
        WinByCombos();
        // Half a second after the KO, the KO image is up and the camera sits on the fallen
        // opponent; the check is to one decimal place.
        string ko = Run("wait 0.5", "show");
        Assert.Contains("koImg", ko);
        Assert.Equal(Npc.transform.position.x, CameraX, 1);
        Assert.Contains("winImg", Run("wait 2.7", "show"));
        Run("wait 1.8");
        // By now the camera has moved back onto the winning player.
        Assert.Equal(P.transform.position.x, CameraX, 1);

        string reward = Run("wait 4", "show");
        Assert.Contains("LBL_TITLE: YOU WIN", reward);
        Assert.Contains("LBL_REWARD: x10", reward);
        Assert.Contains("LBL_BONUS: x0", reward);
        // Claiming adds the x10 reward to zeni and returns to the main menu; daily mission 1 has
        // counted the win.
        Assert.Contains("scene: 2  view: MenuView  dialogs: -  zeni: 10", Run("tap OnClaim", "show"));
        Assert.Equal(1, Data.GetDailyMission(1).number);
    }

    [Fact]
    public void DefeatOffersMainMenuAndReplayOfTheSamePicks()
    {
        Battle(GameDifficult.HARD, 1);
        string defeat = LoseIdle();
        Assert.Contains("LBL_TITLE: DEFEAT", defeat);
        Assert.Contains("LBL_REWARD: x0", defeat);
        Assert.Contains("[OnReplay]", defeat);
        Assert.DoesNotContain("[OnClaim]", defeat);

        // Replay goes back through the prepare view with the same two fighters, each restored to
        // full HP.
        Assert.Contains("view: PrepareFightView", Run("tap OnReplay", "show"));
        string again = Run("wait 8", "show");
        Assert.Contains("P1_Avatar <ember>", again);
        Assert.Contains("P2_Avatar <frost>", again);
        Assert.Contains("HP 500/500", again);
        LoseIdle();
        Assert.Contains("scene: 2  view: MenuView", Run("tap OnMainMenu", "show"));
    }

    [Fact]
    public void RewardVideoDoublesTheRewardAndPerfectBonusOnceAndIsHiddenAfterFiveADay()
    {
        Battle(GameDifficult.HARD, 2);
        KO(Npc); // at full HP: a perfect win
        string reward = Run("wait 12", "show");
        // The game mode table has one row per difficulty and mode pair, laid out as four modes per
        // difficulty, so the expected reward is read from the same row the game uses.
        Assert.Contains("LBL_REWARD: x" + ConfigDataManager.configGameMode.GetRecord((int)GameDifficult.HARD * 4 + (int)GameMode.ARCADE).reward, reward); // x40
        Assert.Contains("LBL_BONUS: x5", reward);
        // Watching the video doubles both amounts (reward 40 to 80, bonus 5 to 10), hides its own
        // button and counts one view and one daily mission; claiming then pays 80 + 10 = 90.
        string video = Run("tap OnClaimAds", "show");
        Assert.Contains("oVideo", video);
        Assert.Contains("LBL_REWARD: x80", video);
        Assert.Contains("LBL_BONUS: x10", video);
        Assert.DoesNotContain("[OnClaimAds]", video);
        Assert.Equal(1, Data.saveData.rewardVideoView);
        Assert.Equal(1, Data.GetDailyMission(4).number);
        Assert.Contains("zeni: 90", Run("tap OnClaim", "show"));

        // With the day's view count already at the cap, the next reward view offers only the plain
        // claim.
        Data.saveData.rewardVideoView = GameConfig.MAX_VIEW_ADS_REWARD;
        Battle(GameDifficult.EASY, 1);
        KO(Npc);
        string fifth = Run("wait 12", "show");
        Assert.Contains("[OnClaim]", fifth);
        Assert.DoesNotContain("[OnClaimAds]", fifth);
    }

    [Fact]
    public void PauseStopsTimeAndResumesHelpsOrExits()
    {
        Battle(GameDifficult.HARD, 1);
        Assert.Contains("view: PauseView", Run("tap OnPause", "show"));
        // Pausing sets timeScale to 0, so three seconds of waiting leave the screen dump
        // unchanged.
        Assert.Equal(0f, Time.timeScale);
        string frozen = Run("show");
        Assert.Equal(frozen, Run("wait 3", "show"));

        Assert.Contains("view: EmptyView", Run("tap OnResume", "show"));
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains("view: HelpView", Run("tap OnPause", "tap OnHelp", "show"));
        Assert.Contains("view: PauseView", Run("tap OnClose", "show"));
        // Exiting from the pause view goes to the main menu and restores timeScale to 1.
        Assert.Contains("scene: 2  view: MenuView", Run("tap OnExit", "show"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void SurvivalBringsTheNextOpponentAndADefeatShowsTheResult()
    {
        string first = Battle(GameDifficult.EASY, 3);
        // The first opponent's avatar line is kept so the test can check that a different fighter
        // takes its place.
        string avatar = first.Split('\n').First(l => l.StartsWith("P2_Avatar"));
        KO(Npc);
        Run("wait 2.5");
        // 2.5 s after the KO, the next opponent is playing its entry animation; 4 s later the HUD
        // shows its avatar and it fights at full HP.
        Assert.Equal(AnimationIndex.SHOW_UP, Npc.animator.currentState);
        Assert.DoesNotContain(avatar, Run("wait 4", "show"));
        Assert.NotEqual(StateID.NullStateID, Npc.stateID);
        Assert.Equal(Npc.maxHP, Npc.HP);

        // A survival loss ends on a RESULT screen with a x10 reward and a x5 bonus, and claiming
        // pays 15 zeni.
        string result = LoseIdle();
        Assert.Contains("LBL_TITLE: RESULT", result);
        Assert.Contains("LBL_REWARD: x10", result);
        Assert.Contains("LBL_BONUS: x5", result);
        Assert.Contains("zeni: 15", Run("tap OnClaim", "show"));
    }

    [Fact]
    public void InTrainingNobodyLosesHp()
    {
        Battle(GameDifficult.HARD, 4);
        var hits = new HashSet<StateID>();
        for (int i = 0; i < 60; i++)
        {
            // Walks toward the opponent while more than 60 units away, otherwise attacks,
            // recording the opponent's state after each step.
            Run(Npc.transform.position.x - P.transform.position.x > 60 ? "hold D 0.1" : "press J", "wait 0.1");
            hits.Add(Npc.stateID);
        }
        Assert.Contains(StateID.HitNormalStateID, hits);
        // Even an unblocked SUPER_ATK leaves both HP bars full in training.
        P.OnGetHit(Npc.GetHitData(HitDataIndexName.SUPER_ATK), P.transform.position);
        string after = Run("show");
        Assert.Contains("P1_HP: 500/500", after);
        Assert.Contains("P2_HP: 500/500", after);
    }

    [Fact]
    public void TheThirdArcadeWinUnlocksTheLockedOpponent()
    {
        ConfigFighterRecord shade = ConfigDataManager.configFighter.records[6];
        // Each of the UNLOCK_NEW_CHAR_NUM arcade runs is seeded so that opponent 6 is drawn; only
        // the last win unlocks it, and only then does claiming open the unlock view instead of the
        // menu.
        for (int win = 1; win <= GameConfig.UNLOCK_NEW_CHAR_NUM; win++)
        {
            Battle(GameDifficult.EASY, 2, SeedPicking(5, 7));
            Assert.Equal(6, GM.npc);
            KO(Npc);
            Run("wait 12");
            Assert.Equal(win == GameConfig.UNLOCK_NEW_CHAR_NUM, Data.IsUnlockCharacter(shade.name));
            string after = Run("tap OnClaim", "show");
            if (win < GameConfig.UNLOCK_NEW_CHAR_NUM) Assert.Contains("view: MenuView", after);
            else Assert.Contains("view: UnlockFighterView", after);
        }
        Assert.Contains("newFighterImage <shade>", Run("show"));
        // After the unlock view, OK goes to the arcade picker, where slot 7 now shows the unlocked
        // fighter.
        Assert.Contains("view: ArcadeView", Run("tap OnOK", "show"));
        Assert.Contains("charImage <shade>", Run("tap BTN_CHOOSE 7", "show"));
    }

    /// <summary>A seed whose first Random.Range(0, count) gives index.</summary>
    static int SeedPicking(int index, int count)
    {
        // Tries seeds 0, 1, 2 and so on, reseeding each time, and returns the first seed whose
        // first draw equals index; it keeps looking until one is found.
        for (int s = 0; ; s++)
        {
            UnityEngine.Random.InitState(s);
            if (UnityEngine.Random.Range(0, count) == index) return s;
        }
    }

    [Fact]
    public void AnAdIsAskedAfterAMatchUnlessAdsWereRemoved()
    {
        Battle(GameDifficult.HARD, 1);
        // After a defeat the match asks for an ad; once isUnlockAds is set, the next defeat shows
        // no ad request.
        Assert.Contains("oShowAd(ShowAds)", LoseIdle());
        Data.saveData.isUnlockAds = true;
        Run("tap OnReplay", "wait 8");
        string second = LoseIdle();
        Assert.Contains("LBL_TITLE: DEFEAT", second);
        Assert.DoesNotContain("oShowAd", second);
    }

    // ---- rules ----

    [Fact]
    public void SurvivalBringsEachOtherFighterOnceThenEndsInAWin()
    {
        Battle(GameDifficult.MEDIUM, 3);
        var faced = new List<int> { GM.npc };
        // One record is the player's own fighter, so with eight records others is 7: the first
        // opponent plus six more KOs makes seven matches.
        int others = ConfigDataManager.configFighter.records.Count - 1;
        for (int i = 1; i < others; i++)
        {
            // The survival run reports its end only when the last unfaced fighter is in the ring.
            Assert.False(GM.CheckEndSurvivalMode());
            KO(Npc);
            Run("wait 8");
            faced.Add(GM.npc);
        }
        Assert.True(GM.CheckEndSurvivalMode());
        // Sorted, the faced opponents are exactly 1 to others, so each fighter other than the
        // player came exactly once.
        Assert.Equal(Enumerable.Range(1, others), faced.OrderBy(n => n));
        KO(Npc);
        string end = Run("wait 12", "show");
        Assert.Contains("LBL_TITLE: YOU WIN", end);
        // The final win pays the per-win survival reward once for each opponent faced.
        Assert.Contains("LBL_REWARD: x" + others * ConfigDataManager.configGameMode.GetRecord((int)GameDifficult.MEDIUM * 4 + (int)GameMode.SURVIVAL).reward, end);
    }

    [Fact]
    public void ArcadeAndSurvivalPickAnyOpponentButThePlayer()
    {
        foreach (GameMode mode in new[] { GameMode.ARCADE, GameMode.SURVIVAL })
        {
            GM.gameMode = mode;
            GM.player = 3;
            var picked = new HashSet<int>();
            // Two hundred new matches with the player on fighter 3 draw every other index from 0
            // to 7 and never 3.
            for (int i = 0; i < 200; i++) { GM.ResetNewMatch(); picked.Add(GM.npc); }
            Assert.Equal(new[] { 0, 1, 2, 4, 5, 6, 7 }, picked.OrderBy(n => n));
        }
    }

    [Fact]
    public void EveryThirdArcadeWinCountsAndTheUnlockScreenShowsOnce()
    {
        Battle(GameDifficult.EASY, 2);
        GM.npc = 1;
        // Three wins against opponent 1 leave ClearToMenu going to the menu; three against
        // opponent 7 unlock Nova on the third win only, and PlayerWin alone pays no zeni.
        for (int i = 0; i < GameConfig.UNLOCK_NEW_CHAR_NUM; i++) GM.PlayerWin();
        GM.ClearToMenu();
        Assert.Equal(ViewIndex.MenuView, GM.nextView);
        GM.npc = 7;
        GM.PlayerWin();
        GM.PlayerWin();
        Assert.False(Data.IsUnlockCharacter("Nova"));
        GM.PlayerWin();
        Assert.True(Data.IsUnlockCharacter("Nova"));
        Assert.Equal(0, Data.zeni);
        GM.ClearToMenu();
        // The unlock view is queued once; the next ClearToMenu goes back to the menu.
        Assert.Equal(ViewIndex.UnlockFighterView, GM.nextView);
        GM.ClearToMenu();
        Assert.Equal(ViewIndex.MenuView, GM.nextView);
    }

    [Fact]
    public void ViewHistoryPopsOnReturnAndSwitchPreviousGoesBack()
    {
        List<ViewIndex> start = ViewManager.stackView.ToList();
        ViewManager.SwitchView(ViewIndex.SettingView);
        Run("wait 1");
        // Switching to a new view pushes the view being left; switching back to the view on top
        // pops it.
        Assert.Equal(start.Append(ViewIndex.MenuView), ViewManager.stackView);
        ViewManager.SwitchView(ViewIndex.MenuView);
        Run("wait 1");
        Assert.Equal(start, ViewManager.stackView);

        ViewManager.SwitchView(ViewIndex.SettingView);
        Run("wait 1");
        ViewManager.SwitchView(ViewIndex.CreditView);
        Run("wait 1");
        Assert.Equal(start.Append(ViewIndex.MenuView).Append(ViewIndex.SettingView), ViewManager.stackView);
        // SwitchPrevious shows the view on top of the history and removes it.
        ViewManager.SwitchPrevious();
        Assert.Contains("view: SettingView", Run("wait 1", "show"));
        Assert.Equal(start.Append(ViewIndex.MenuView), ViewManager.stackView);
    }

    [Fact]
    public void OnlyTheTopDialogHides()
    {
        DialogManager.Show(DialogIndex.MessageDialog, new MessageDialogParams { msg = "under" });
        BaseDialog under = DialogManager.CurrentDialog();
        DialogManager.Show(DialogIndex.BuyZeniDialog, new BuyZeniDialogParams { zeni = 1 });
        // Hiding a dialog that is not on top is refused with a log message, and both dialogs stay
        // open.
        DialogManager.Hide(under);
        string refused = Run("show");
        Assert.Contains("Hide wrong dialog", refused);
        Assert.Contains("dialogs: MessageDialog, BuyZeniDialog", refused);
        // Hide without an argument closes the top dialog, leaving the one below as the current
        // dialog; closing that leaves none.
        DialogManager.Hide();
        Assert.Contains("dialogs: MessageDialog ", Run("show"));
        Assert.Same(under, DialogManager.CurrentDialog());
        DialogManager.Hide();
        Assert.Null(DialogManager.CurrentDialog());
    }

    [Fact]
    public void DataTableFindsByScanAndGathersEqualNeighbours()
    {
        var table = new ConfigAI();
        // The key column name is private in BNDataTable, so it is set by reflection to make
        // lookups use id.
        typeof(BNDataTable<ConfigAIRecord>).GetField("primaryKeyName", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(table, "id");
        ConfigAIRecord Row(int id, int tag) => new ConfigAIRecord { id = id, diffcult = tag };

        // The records are unsorted, so GetRecord scans in list order: key 1 returns the first of
        // its two rows (tag 1), and a missing key gives null.
        table.records = new List<ConfigAIRecord> { Row(5, 0), Row(1, 1), Row(3, 2), Row(1, 3) };
        Assert.Equal(1, table.GetRecord(1).diffcult);
        Assert.Equal(0, table.GetRecord(5).diffcult);
        Assert.Null(table.GetRecord(4));

        // GetRecords gathers all three rows with key 3, returns one row for key 5 and null (not an
        // empty list) for a missing key.
        table.records = new List<ConfigAIRecord> { Row(1, 0), Row(3, 1), Row(3, 2), Row(3, 3), Row(5, 4) };
        Assert.Equal(new[] { 1, 2, 3 }, table.GetRecords(3).Select(r => r.diffcult).OrderBy(t => t));
        Assert.Single(table.GetRecords(5));
        Assert.Null(table.GetRecords(4));
    }

    [Fact]
    public void DailyMissionsStartAtZeroAndOnlyANewDayClearsThem()
    {
        // An unknown mission id starts at 0, and asking again returns the same object.
        DailyTaskData fresh = Data.GetDailyMission(9);
        Assert.Equal(0, fresh.number);
        Assert.Same(fresh, Data.GetDailyMission(9));

        Data.UpdateDailyMission(2, 1);
        Data.saveData.rewardVideoView = 3;
        // On the same day, CheckResetNewDay keeps mission counts and the video view count.
        Data.CheckResetNewDay();
        Assert.Equal(1, Data.GetDailyMission(2).number);
        Assert.Equal(3, Data.saveData.rewardVideoView);

        // With lastLogin a day back, the check clears the missions and the view count and moves
        // lastLogin to today.
        Data.saveData.lastLogin = DateTime.Now.AddDays(-1);
        Data.CheckResetNewDay();
        Assert.Equal(0, Data.GetDailyMission(2).number);
        Assert.Equal(0, Data.saveData.rewardVideoView);
        Assert.Equal(DateTime.Now.Date, Data.saveData.lastLogin.Date);
    }
}

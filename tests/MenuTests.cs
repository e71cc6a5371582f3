/*
 * Drives the menu flow through a scripted runner: each test sends taps, waits and show requests to
 * Run and checks the returned text dump for the current view, label texts, the dialog stack,
 * sounds and zeni. State carries across Run calls within a test, so each assertion depends on the
 * taps made before it. Some tests reach past the UI into DataManager, the config tables or
 * DialogManager to set state directly. Calling HostApp.Boot again with the same saveDir reloads
 * the save, which shows what survives a restart.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>The main menu and every screen and dialog reached from it, tapped as a player would.</summary>
public class MenuTests : GameTest
{
    /// <summary>
    /// Shortcut to the DataManager singleton, used to seed zeni, missions and the last login, and
    /// to read back saved state.
    /// </summary>
    static DataManager Data => SingletonMono<DataManager>.I;

    [Fact]
    public void BootOpensTheMainMenuAndASecondStartKeepsTheSave()
    {
        string menu = Run("show");
        Assert.Contains("view: MenuView", menu);
        Assert.Contains("LBL_VERSION: Version: " + Application.version, menu);
        Assert.Contains("LBL_DAILY_LOGIN_TIME: CAN CLAIM", menu);
        Assert.Contains("LBL_TASK_PROGRESS: PROGRESS: 0/1", menu);

        Run("tap OnDailyLoginReward", "tap OnOK", "tap OnSetting", "tap OnSoundChange");
        // Rebooting over the same saveDir reloads the save, so the claimed 15 zeni and the sound
        // switched off before the reboot must still be there.
        HostApp.Boot(saveDir);

        Assert.Contains("zeni: 15", Run("show"));
        Assert.Contains("LBL_SOUND: OFF", Run("tap OnSetting", "show"));
    }

    [Fact]
    public void DailyLoginRewardGivesFifteenZeniOnceADay()
    {
        string first = Run("tap OnDailyLoginReward", "show");
        Assert.Contains("dialogs: DailyLoginDialog  zeni: 15", first);

        string second = Run("tap OnOK", "tap OnDailyLoginReward", "show");
        Assert.Contains("dialogs: -  zeni: 15", second);
        // The timer counts down, so before minus after is the waited time: for instance, a reading
        // of 23:59:50 followed by 23:59:40 gives 10 seconds.
        TimeSpan before = LoginTime(second), after = LoginTime(Run("wait 10", "show"));
        Assert.Equal(10, (before - after).TotalSeconds);
    }

    /// <summary>
    /// Reads the hh:mm:ss after the login label, so it only works once the reward is claimed and
    /// the label shows a countdown instead of CAN CLAIM.
    /// </summary>
    static TimeSpan LoginTime(string shown) =>
        TimeSpan.Parse(System.Text.RegularExpressions.Regex.Match(shown, @"LBL_DAILY_LOGIN_TIME: (\d\d:\d\d:\d\d)").Groups[1].Value);

    [Fact]
    public void DailyMissionsOpenClaimOnceAndClearOnANewDay()
    {
        // Each tap on the mission button moves the panel between x -210 and x 210.
        Assert.Contains("OBJ_DAILY_TASK_PANEL @(-210, -270)", Run("tap OnDailyMission", "show"));
        Assert.Contains("OBJ_DAILY_TASK_PANEL @(210, -270)", Run("tap OnDailyMission", "show"));

        // Gives mission 1 progress before the reboot, so a claim is open; claiming pays 10 zeni,
        // marks it CLAIMED and disables that claim button.
        Data.UpdateDailyMission(1, 1);
        HostApp.Boot(saveDir);
        string claimed = Run("tap OnDailyMission", "tap BTN_CLAIM 1", "show");
        Assert.Contains("zeni: 10", claimed);
        Assert.Contains("LBL_CLAIM: CLAIMED", claimed);
        Assert.Contains("LBL_TASK_PROGRESS: PROGRESS: 1/3", claimed);
        Assert.Contains("BTN_CLAIM #1] (off)", claimed);

        // Moves the last login back one day and saves it, so the next boot counts as a new day and
        // clears every CLAIMED mark.
        Data.saveData.lastLogin = DateTime.Now.AddDays(-1);
        Data.SaveGameData();
        HostApp.Boot(saveDir);
        Assert.DoesNotContain("CLAIMED", Run("show"));
    }

    [Fact]
    public void SettingsFlipSoundAndMusicAndOpenTheCredits()
    {
        // Opening settings plays a click; after sound is switched off, the next tap in the same
        // Run plays nothing.
        Assert.Contains("sound: click", Run("tap OnSetting"));
        string off = Run("tap OnSoundChange", "tap OnMusicChange");
        Assert.DoesNotContain("sound:", off);
        Assert.Contains("LBL_MUSIC: OFF", Run("show"));

        // Each close steps back one screen: credits to settings, then settings to the menu.
        Assert.Contains("view: CreditView", Run("tap OnCredit", "show"));
        Assert.Contains("view: SettingView", Run("tap OnClose", "show"));
        Assert.Contains("view: MenuView", Run("tap OnClose", "show"));
    }

    [Fact]
    public void TutorialPagesWrapAtBothEnds()
    {
        // The tutorial has three pages: Previous from page 1 wraps to page 3, and Next from page 3
        // wraps back to page 1.
        Assert.Contains("Step1:", Run("tap OnHowToPlay", "show"));
        Assert.Contains("Step3:", Run("tap OnPre", "show"));
        Assert.Contains("Step1:", Run("tap OnNext", "show"));
        Assert.Contains("view: MenuView", Run("tap OnBack", "show"));
    }

    [Fact]
    public void ModeSelectShowsTheModeCyclesDifficultyAndPicksTheRightPicker()
    {
        string survival = Run("tap OnStartGame", "tap OnSelectMode 3", "show");
        Assert.Contains("LBL_MODE_NAME: SURVIVAL MODE", survival);
        Assert.Contains("IMG_TRAINER <trainer_survival>", survival);
        Assert.Contains("LBL_REWARD: x???", survival);

        // Difficulty cycles with each tap, and the choice is written to saveData.gameDifficult.
        Assert.Contains("DIFFICULTY: HARD", Run("tap OnDifficultChange", "show"));
        Assert.Contains("DIFFICULTY: EASY", Run("tap OnDifficultChange", "show"));
        Assert.Equal(GameDifficult.EASY, Data.saveData.gameDifficult);
        // The reward row is difficulty × 4 + mode, so each difficulty owns a block of four rows in
        // the game mode table.
        Assert.Contains("LBL_REWARD: x " + ConfigDataManager.configGameMode.GetRecord((int)GameDifficult.EASY * 4 + (int)GameMode.ARCADE).reward, Run("tap OnSelectMode 2", "show"));

        Assert.Contains("view: ArcadeView", Run("tap OnGo", "show"));
        Assert.Contains("view: VersusView", Run("tap OnBack", "tap OnSelectMode 4", "tap OnGo", "show"));
        Assert.Contains("view: MenuView", Run("tap OnBack", "tap OnBack", "show"));
    }

    [Fact]
    public void ArcadePickerChoosesUnlockedFightersAndCyclesStages()
    {
        Run("tap OnStartGame", "tap OnSelectMode 2", "tap OnGo");
        // BTN_CHOOSE N picks the Nth fighter record, counting from 1.
        Assert.Contains("charImage <frost>", Run("tap BTN_CHOOSE 2", "show"));

        // A locked fighter opens a message dialog rather than being picked; Back closes that
        // dialog.
        string locked = Run("tap BTN_CHOOSE 7", "show");
        Assert.Contains("msg: This warrior hasn't unlocked!!", locked);
        Assert.Contains("dialogs: -", Run("tap OnBack", "show"));

        int maps = ConfigDataManager.configBattleMap.records.Count;
        // The stage starts at record 0, so the first change shows record 1; after maps taps in
        // all, it wraps to record 0. With five maps, that is one tap here plus four in the loop.
        Assert.Contains("stageName: " + ConfigDataManager.configBattleMap.records[1].name, Run("tap OnChangeStage", "show"));
        for (int i = 1; i < maps; i++) Run("tap OnChangeStage");
        Assert.Contains("stageName: " + ConfigDataManager.configBattleMap.records[0].name, Run("show"));
        Assert.Contains("view: SelectModeView", Run("tap OnBack", "show"));
    }

    [Fact]
    public void VersusPickerHandsTheTurnBetweenPlayers()
    {
        // Go is tapped with no mode picked here, and the picks land on P1Image, the versus picker.
        Run("tap OnStartGame", "tap OnGo", "tap BTN_CHOOSE 3");
        Assert.Contains("P1Image <gale>", Run("show"));

        // Once P1 is done, picks go to P2 and the done button becomes OnP2ChooseDone; Back returns
        // the turn to P1.
        string p2 = Run("tap OnP1ChooseDone", "tap BTN_CHOOSE 4", "show");
        Assert.Contains("P2Image <stone>", p2);
        Assert.Contains("[OnP2ChooseDone]", p2);

        Assert.Contains("[OnP1ChooseDone]", Run("tap OnBack", "show"));
        // Slots 3 and 4 are stored as indices 2 and 3, matching the 1-based slots.
        Assert.Equal(2, SingletonMono<GameManager>.I.player);
        Assert.Equal(3, SingletonMono<GameManager>.I.npc);
        Assert.Contains("stageName: " + ConfigDataManager.configBattleMap.records[1].name, Run("tap OnChangeStage", "show"));
    }

    [Fact]
    public void ShopUnlocksAPricedFighterOnlyWithEnoughZeni()
    {
        // List.Find returns null when no fighter has a price, and the test then fails at that
        // fighter's first use.
        ConfigFighterRecord priced = ConfigDataManager.configFighter.records.Find(r => r.unlock_price > 0);
        Assert.Contains("msg: You don't have enough Zeni to unlock!!", Run("tap OnShop", "tap BTN_UNLOCK", "show"));
        Run("tap OnBack");

        // Adding exactly the price leaves a balance of x0 after the unlock.
        Data.AddZeni(priced.unlock_price);
        string bought = Run("tap BTN_UNLOCK", "show");
        Assert.Contains("msg: You have unlocked a new warrior!!", bought);
        Assert.Contains("zenie: x0", bought);
        Assert.True(Data.IsUnlockCharacter(priced.name));

        Assert.Contains("view: MenuView", Run("tap OnBack", "tap OnBack", "show"));
        int slot = ConfigDataManager.configFighter.records.IndexOf(priced) + 1;
        Assert.Contains("charImage <" + priced.image + ">", Run("tap OnStartGame", "tap OnSelectMode 2", "tap OnGo", "tap BTN_CHOOSE " + slot, "show"));
    }

    [Fact]
    public void ZeniOffersNeedTheNetwork()
    {
        // The 0.99 offer shows an ad and credits 50 zeni.
        string offer = Run("tap OnShop", "tap OnIAP", "tap OnBuy099", "show");
        Assert.Contains("oShowAd", offer);
        Assert.Contains("LBL_ZENIE: x50", offer);

        // Once the network is marked unreachable, the 1.99 offer is refused and the balance stays
        // at 50.
        Application.internetReachability = NetworkReachability.NotReachable;
        string offline = Run("tap OnBuy199", "show");
        Assert.Contains("No Internet!", offline);
        Assert.Contains("LBL_ZENIE: x50", offline);
        Assert.Contains("view: ShopView", Run("tap OnBack", "show"));
    }

    [Fact]
    public void DialogsShowHideAndReturnToTheOneBelow()
    {
        DialogManager.Show(DialogIndex.MessageDialog, new MessageDialogParams { msg = "hello" });
        // Dialogs stack: OK closes the buy dialog on top and uncovers the message dialog, and Back
        // then clears it.
        DialogManager.Show(DialogIndex.BuyZeniDialog, new BuyZeniDialogParams { zeni = 30 });
        Assert.Contains("LBL_ZENI: x30", Run("show"));
        Assert.Contains("dialogs: MessageDialog  ", Run("tap OnOK", "show"));
        Assert.Contains("dialogs: -", Run("tap OnBack", "show"));

        // The exit dialog closes on Cancel and quits the application on OK.
        DialogManager.Show(DialogIndex.ExitGameDialog);
        Assert.Contains("dialogs: -", Run("tap OnCancel", "show"));
        DialogManager.Show(DialogIndex.ExitGameDialog);
        Assert.Contains("Application.Quit", Run("tap OnOK"));
    }
}

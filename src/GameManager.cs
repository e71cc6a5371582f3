using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The match: mode, difficulty, picks, result, rewards and the survival and arcade rules.
/// </summary>
public class GameManager : SingletonMono<GameManager>
{
    public GameMode gameMode = GameMode.VERSUS;
    public GameDifficult gameDifficult = GameDifficult.EASY;
    public int map;
    public int player;
    public int npc;

    /// <summary>
    /// Player HP carried between survival fights (0 = full); set at each survival KO.
    /// </summary>
    public int currentHP;
    public bool isWin;
    public bool isPrefectWin;
    /// <summary>
    /// Survival: the perfect bonus (5) summed over the KOs made with full HP.
    /// </summary>
    public float totalBonus;

    /// <summary>
    /// The view LoadMainMenu opens after loading the main scene.
    /// </summary>
    [HideInInspector] public ViewIndex nextView = ViewIndex.MenuView;

    /// <summary>
    /// The player and every opponent faced this match; survival picks only fighters not in it.
    /// </summary>
    List<int> fought = new List<int>();
    int koCount;
    /// <summary>
    /// Arcade wins this session (the save has no field for them).
    /// </summary>
    int arcadeWins;
    bool unlockFighter;

    /// <summary>
    /// No loading overlay: PrepareFightView never ends one.
    /// </summary>
    public void OnPlay()
    {
        NewMatch();
        ViewManager.SwitchView(ViewIndex.PrepareFightView);
    }

    /// <summary>
    /// Versus and training keep the two picks; arcade and survival pick a random opponent.
    /// </summary>
    void NewMatch()
    {
        isWin = false;
        isPrefectWin = false;
        totalBonus = 0;
        currentHP = 0;
        koCount = 0;
        fought.Clear();
        fought.Add(player);
        if (gameMode == GameMode.ARCADE || gameMode == GameMode.SURVIVAL)
            PickEnemy();
    }

    void PickEnemy()
    {
        List<int> others = new List<int>();
        for (int i = 0; i < ConfigDataManager.configFighter.records.Count; i++)
        {
            if (!fought.Contains(i))
                others.Add(i);
        }
        npc = others[Random.Range(0, others.Count)];
        fought.Add(npc);
    }

    /// <summary>
    /// Every UNLOCK_NEW_CHAR_NUM-th arcade win unlocks the opponent if locked; the unlock screen
    /// opens after the reward.
    /// </summary>
    public void PlayerWin()
    {
        PlayerControl p = FindObjectOfType<PlayerControl>();
        isWin = true;
        isPrefectWin = p.HP >= p.maxHP;
        if (gameMode == GameMode.SURVIVAL)
            koCount++;
        if (gameMode == GameMode.ARCADE)
        {
            arcadeWins++;
            string name = ConfigDataManager.configFighter.records[npc].name;
            if (arcadeWins % GameConfig.UNLOCK_NEW_CHAR_NUM == 0 && !SingletonMono<DataManager>.I.IsUnlockCharacter(name))
            {
                SingletonMono<DataManager>.I.UnlockNewCharacter(0, name);
                unlockFighter = true;
            }
        }
    }

    public void PlayerLose()
    {
        isWin = false;
        isPrefectWin = false;
    }

    /// <summary>
    /// The mode row (difficulty * 4 + mode) gives the reward: survival earns it per KO, other
    /// modes on a win.
    /// </summary>
    public int GetZenieReward()
    {
        ConfigGameModeRecord mode = ConfigDataManager.configGameMode.GetRecord((int)gameDifficult * 4 + (int)gameMode);
        if (gameMode == GameMode.SURVIVAL)
            return mode.reward * koCount;
        return isWin ? mode.reward : 0;
    }

    public void ClearToMenu()
    {
        nextView = unlockFighter ? ViewIndex.UnlockFighterView : ViewIndex.MenuView;
        unlockFighter = false;
    }

    public void ResetNewMatch()
    {
        NewMatch();
        nextView = ViewIndex.PrepareFightView;
    }

    /// <summary>
    /// Same as ResetNewMatch: in versus NewMatch keeps both picks.
    /// </summary>
    public void ResetVernusMatch()
    {
        ResetNewMatch();
    }

    /// <summary>
    /// Survival: counts the KO and brings in an opponent not yet fought.
    /// </summary>
    public void NextEnemy()
    {
        koCount++;
        PlayerControl p = FindObjectOfType<PlayerControl>();
        if (p.HP >= p.maxHP)
            totalBonus += 5;
        currentHP = p.HP;
        PickEnemy();
    }

    public bool CheckEndSurvivalMode()
    {
        return fought.Count >= ConfigDataManager.configFighter.records.Count;
    }

    /// <summary>
    /// The id of the opponent's row among the difficulty's AI rows; ai_level is clamped into them.
    /// </summary>
    public int GetEnemyAILevel()
    {
        List<ConfigAIRecord> rows = ConfigDataManager.configAI.GetAiLevel((int)gameDifficult);
        int level = Mathf.Clamp(ConfigDataManager.configFighter.records[npc].ai_level, 0, rows.Count - 1);
        return rows[level].id;
    }
}

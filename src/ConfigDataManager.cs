/*
 * Loads five config assets into static fields that other classes read directly; GameManager and a
 * first-run DataManager.LoadGameData depend on them, so Load must run before either.
 */
using UnityEngine;

/// <summary>
/// The config tables, loaded once from Resources/Config by the Boot scene's GameStart.
/// </summary>
public class ConfigDataManager
{
    public static ConfigFighter configFighter;
    public static ConfigGameMode configGameMode;
    public static ConfigBattleMap configBattleMap;
    public static ConfigDailyMission configDailyMission;
    public static ConfigAI configAI;

    public static void Load()
    {
        // Resources.Load gives null for a missing asset, so a bad path leaves that field null here
        // without an error.
        configFighter = Resources.Load<ConfigFighter>("Config/ConfigFighter");
        configGameMode = Resources.Load<ConfigGameMode>("Config/ConfigGameMode");
        configBattleMap = Resources.Load<ConfigBattleMap>("Config/ConfigBattleMap");
        configDailyMission = Resources.Load<ConfigDailyMission>("Config/ConfigDailyMission");
        configAI = Resources.Load<ConfigAI>("Config/ConfigAI");
    }
}

/*
 * One row of the game-mode config table, plus the table type built on BNDataTable.
 * GetGameDifficult casts the stored int straight to GameDifficult, so a number with no matching
 * enum member still yields an enum value of that number.
 */
using UnityEngine;

[System.Serializable]
public class ConfigGameModeRecord
{
    public int id;
    public string name;
    public int reward;
    public int limit_time;
    public string trainer_img;
    public string rule;
    public int difficult;

    public ConfigGameModeRecord()
    {
    }

    public GameDifficult GetGameDifficult()
    {
        return (GameDifficult) difficult;
    }
}

public class ConfigGameMode : BNDataTable<ConfigGameModeRecord>
{
}

using System;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Holds the save (GameSaveData as JSON in PlayerPrefs) and the sound/music settings.
/// </summary>
public class DataManager : SingletonMono<DataManager>
{
    const string SAVE_KEY = "GameSaveData";

    public GameSaveData saveData;

    public int zeni
    {
        get { return saveData.zeni; }
    }

    public bool isSoundOn
    {
        get { return PlayerPrefs.GetInt("SoundOn", 1) == 1; }
        set { PlayerPrefs.SetInt("SoundOn", value ? 1 : 0); PlayerPrefs.Save(); }
    }

    public bool isMusicOn
    {
        get { return PlayerPrefs.GetInt("MusicOn", 1) == 1; }
        set { PlayerPrefs.SetInt("MusicOn", value ? 1 : 0); PlayerPrefs.Save(); }
    }

    /// <summary>
    /// Needs ConfigDataManager loaded: a first start runs InitData, which reads configFighter.
    /// </summary>
    public void LoadGameData()
    {
        if (PlayerPrefs.HasKey(SAVE_KEY))
        {
            saveData = JsonConvert.DeserializeObject<GameSaveData>(PlayerPrefs.GetString(SAVE_KEY));
        }
        else
        {
            saveData = new GameSaveData();
            saveData.InitData();
            SaveGameData();
        }
    }

    public void SaveGameData()
    {
        PlayerPrefs.SetString(SAVE_KEY, JsonConvert.SerializeObject(saveData));
        PlayerPrefs.Save();
    }

    public void AddZeni(int amount)
    {
        saveData.zeni += amount;
        SaveGameData();
    }

    public void UnlockNewCharacter(int price, string name)
    {
        saveData.zeni -= price;
        saveData.UnlockNewCharacter(name);
        SaveGameData();
    }

    public bool IsUnlockCharacter(string name)
    {
        return saveData.unlockCharacter.Contains(name);
    }

    /// <summary>
    /// Only records the day; DailyLoginDialog.Setup grants the zeni.
    /// </summary>
    public void UpdateLoginReward(int day)
    {
        saveData.dayLogin = day;
        SaveGameData();
    }

    /// <summary>
    /// A new calendar day since the last login clears the daily missions and the reward-video count.
    /// </summary>
    public void CheckResetNewDay()
    {
        if (saveData.lastLogin.Date != DateTime.Now.Date)
        {
            saveData.dailyTask.Clear();
            saveData.rewardVideoView = 0;
        }
        saveData.lastLogin = DateTime.Now;
        SaveGameData();
    }

    /// <summary>
    /// A mission not yet in the save starts at 0 and is stored.
    /// </summary>
    public DailyTaskData GetDailyMission(int id)
    {
        DailyTaskData task;
        if (!saveData.dailyTask.TryGetValue(id, out task))
        {
            task = new DailyTaskData();
            saveData.dailyTask[id] = task;
        }
        return task;
    }

    public void UpdateDailyMission(int id, int amount)
    {
        GetDailyMission(id).number += amount;
        SaveGameData();
    }

    public void ClaimedDailyMission(int id)
    {
        GetDailyMission(id).isClaimed = true;
        SaveGameData();
    }
}

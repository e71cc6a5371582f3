/*
 * Player save state serialized with Newtonsoft.Json. Properties with JsonProperty use short keys
 * ("cv", "dt", and "n" and "ic" inside DailyTaskData), and the rest serialize under their own
 * names. The constructor sets counters, difficulty and an empty daily-task map but leaves the
 * unlocked-character list null. InitData builds that list from the first six fighter records, so
 * UnlockNewCharacter needs either InitData or a loaded save that contains the list.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class DailyTaskData
{
    private int number_;
    private bool isClaimed_;

    public DailyTaskData()
    {
        number_ = 0;
        isClaimed_ = false;
    }
    
    /// <summary>
    /// Short key kept small in the saved JSON. Renaming the C# property does not change the stored
    /// key.
    /// </summary>
    [JsonProperty(PropertyName = "n")]
    public int number
    {
        get { return number_; }
        set { number_ = value; }
    }
    [JsonProperty(PropertyName = "ic")]
    public bool isClaimed
    {
        get { return isClaimed_; }
        set { isClaimed_ = value; }
    }
}

public class GameSaveData
{
    private int codeVersion_;

    private List<string> unlockCharacter_;

    private bool isUnlockAds_;

    private int zeni_;
    private int dayLogin_;
    
    private int rewardVideoView_;

    private Dictionary<int, DailyTaskData> dailyTask_;

    private GameDifficult gameDifficult_;

    private DateTime lastLogin_;

    public GameSaveData()
    {
        dayLogin_ = 0;
        zeni_ = 0;
        rewardVideoView_ = 0;

        // New saves start on MEDIUM difficulty. InitData does not reset this value, the daily
        // tasks or isUnlockAds.
        gameDifficult_ = GameDifficult.MEDIUM;
        dailyTask_ = new Dictionary<int, DailyTaskData>();
    }

    [JsonProperty(PropertyName = "cv")]
    public int codeVersion
    {
        get { return codeVersion_; }
        set { codeVersion_ = value; }
    }
    
    public List<string> unlockCharacter
    {
        get { return unlockCharacter_; }
        set { unlockCharacter_ = value; }
    }

    public bool isUnlockAds
    {
        get { return isUnlockAds_; }
        set { isUnlockAds_ = value; }
    }

    public int zeni
    {
        get { return zeni_; }
        set { zeni_ = value; }
    }

    public int dayLogin
    {
        get { return dayLogin_; }
        set { dayLogin_ = value; }
    }

    public int rewardVideoView
    {
        get { return rewardVideoView_; }
        set { rewardVideoView_ = value; }
    }

    [JsonProperty(PropertyName = "dt")]
    public Dictionary<int, DailyTaskData> dailyTask
    {
        get { return dailyTask_; }
        set { dailyTask_ = value; }
    }

    public GameDifficult gameDifficult
    {
        get { return gameDifficult_; }
        set { gameDifficult_ = value; }
    }

    public DateTime lastLogin
    {
        get { return lastLogin_; }
        set { lastLogin_ = value; }
    }

    public void InitData()
    {
        dayLogin_ = 0;
        zeni_ = 0;
        rewardVideoView_ = 0;

        unlockCharacter_ = new List<string>();

        // Assumes the fighter config table has at least six records and grants those first six by
        // name.
        for (int i = 0; i < 6; i++)
        {
            unlockCharacter_.Add(ConfigDataManager.configFighter.records[i].name);
        }
    }

    public void UnlockNewCharacter(string name)
    {
        // Has no duplicate check, so unlocking a name already in the list stores it twice.
        unlockCharacter_.Add(name);
    }
}

using UnityEngine;

public class GameConfig 
{
    public const int MAX_VIEW_ADS_REWARD = 5;//max video per day
    public const int SHOW_ADS_MATCH = 1;//show 1 ads after a match;

    public const int UNLOCK_NEW_CHAR_NUM = 3;//after win this number won, user will unlock a new char


    public const int MAX_ATK_COMBO = 4;

    public const string EFFECT_POOL_NAME = "InGameEffect";

    public const string MAP_PATH = "Map/{0}";
    public const string NPC_PREFAB_PATH = "Characters/AI";
    public const string PLAYER_PREFAB_PATH = "Characters/PLAYER";
    public const string FIGHETR_CONFIG_PATH = "CharacterInfo/{0}";
    /// <summary>
    /// These paths are filled with a record's image name through string.Format and passed to
    /// Resources.Load. They are therefore relative to a Resources folder and carry no extension.
    /// </summary>
    public const string INTRO_PATH = "UI/Intro/{0}";
    public const string MENU_AVATAR_PATH = "UI/MenuAvatar/{0}";
    public const string INGAME_AVATAR_PATH = "UI/InGameAvatar/{0}";


}

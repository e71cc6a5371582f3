using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AISetting
{
    public int k = 0;
}

public class InGameManager : SingletonMono<InGameManager>
{
    private MapInfo currentMap;

    private BaseCharacter npcP2;
    private BaseCharacter playerP1;

    [HideInInspector] public bool isMute;

    void Awake()
    {
        GameObject effectPool = new GameObject("InGameEffectPool");
        effectPool.transform.localPosition = Vector3.zero;
        effectPool.transform.localScale = Vector3.one;
        effectPool.AddComponent<PathologicalGames.SpawnPool>();
        
        isMute = !SingletonMono<DataManager>.I.isSoundOn;
    }

    void Start()
    {
        InitBattle();

        StartCoroutine(StartFight());
    }

    private void InitBattle()
    {
        string map = ConfigDataManager.configBattleMap.records[SingletonMono<GameManager>.I.map].prefab;
        GameObject mapObj = Instantiate(Resources.Load(string.Format(GameConfig.MAP_PATH, map))) as GameObject;
        mapObj.transform.position = Vector3.zero;

        currentMap = mapObj.GetComponent<MapInfo>();

        CreatePlayer();
        CreateNPC();

        playerP1._oppenent = npcP2;
        npcP2._oppenent = playerP1;

        SingletonMono<CameraFxHandle>.I.SetP(playerP1.transform, npcP2.transform);
    }

    private void CreatePlayer()
    {
        ConfigFighterRecord currentPlayer = ConfigDataManager.configFighter.records[SingletonMono<GameManager>.I.player];

        GameObject player = Instantiate(Resources.Load(GameConfig.PLAYER_PREFAB_PATH) as GameObject);
        playerP1 = player.GetComponent<BaseCharacter>();

        string[] levelData = currentPlayer.GetLevelData();
        int length = levelData.Length;
        CharacterInfo[] fighterLevelData = new CharacterInfo[length];
        for (int i = 0; i < length; i++)
        {
            fighterLevelData[i] = (CharacterInfo) Resources.Load(string.Format(GameConfig.FIGHETR_CONFIG_PATH, levelData[i]));
        }

        SingletonMono<InGameGUI>.I.p1Hub.SetAvatar(currentPlayer.image);

        playerP1.InitFighter(fighterLevelData);

        player.transform.position = currentMap.p1SpawmPoint.position;
    }

    private void CreateNPC()
    {
        ConfigFighterRecord currentNpc = ConfigDataManager.configFighter.records[SingletonMono<GameManager>.I.npc];
        GameObject ai = Instantiate(Resources.Load(GameConfig.NPC_PREFAB_PATH) as GameObject);
        npcP2 = ai.GetComponent<BaseCharacter>();

        string[] levelData = currentNpc.GetLevelData();
        int length = levelData.Length;
        CharacterInfo[] fighterLevelData = new CharacterInfo[length];
        for (int i = 0; i < length; i++)
        {
            fighterLevelData[i] = (CharacterInfo) Resources.Load(string.Format(GameConfig.FIGHETR_CONFIG_PATH, levelData[i]));
        }

        SingletonMono<InGameGUI>.I.p2Hub.SetAvatar(currentNpc.image);

        npcP2.InitFighter(fighterLevelData);

        ai.transform.position = currentMap.p2SpawmPoint.position;
    }
    
    #region Start Fight

    public void CreateNewNpcEnemy()
    {
        SingletonMono<GameManager>.I.NextEnemy();
        StartCoroutine(SpawmNewNpc());
    }
    
    IEnumerator SpawmNewNpc()
    {
        yield return null;

        BaseCharacter oldEnemy = npcP2;

        CreateNPC();

        npcP2.transform.position = new Vector3(oldEnemy.transform.position.x, oldEnemy.transform.position.y + 30, oldEnemy.transform.position.z);

        playerP1._oppenent = npcP2;
        npcP2._oppenent = playerP1;

        yield return null;

        npcP2.PlaySound(SoundIndex.TELEPORT);
        npcP2.PlayAnimation(AnimationIndex.SHOW_UP);

        yield return new WaitForSeconds(3f);

        npcP2.StartFight();
        SingletonMono<CameraFxHandle>.I.SetP(playerP1.transform, npcP2.transform);

        yield return new WaitForSeconds(3f);

        DestroyImmediate(oldEnemy.gameObject);
    }  

    IEnumerator StartFight()
    {
        playerP1.PlayAnimation(AnimationIndex.PREPARE);
        npcP2.PlayAnimation(AnimationIndex.PREPARE);

        yield return new WaitForSeconds(0.5f);

        SingletonMono<AudioManager>.I.PlayMusic(MusicIndex.BATTLE);
        SingletonMono<GlobalGUI>.I.loadBattle.HideLoadBattle();

        yield return new WaitForSeconds(1f);

        SingletonMono<InGameGUI>.I.ExcuteReadyFX();
        playerP1.PlayAnimation(AnimationIndex.INTRO);
        npcP2.PlayAnimation(AnimationIndex.INTRO);

        yield return new WaitForSeconds(1.2f);

        SingletonMono<InGameGUI>.I.ExcuteFightFX();

        yield return new WaitForSeconds(0.8f);

        SingletonMono<InGameGUI>.I.menuBtn.SetActive(true);
        playerP1.StartFight();
        npcP2.StartFight();
    }

    public void BattleEnd(bool isWin)
    {
        if (isWin)
        {
            SingletonMono<GameManager>.I.PlayerWin();

            SingletonMono<InGameGUI>.I.ExcuteWinFX();
        }
        else
        {
            SingletonMono<GameManager>.I.PlayerLose();

            SingletonMono<InGameGUI>.I.ExcuteLoseFX();
        }
        #if UNITY_ANDROID
        AndroidJavaClass unityClass = new AndroidJavaClass("com.hatred.regret.Dravovan");
        unityClass.CallStatic("oEndGame");
        #endif
    }

    #endregion

    public void ChangeScene()
    {
        SingletonMono<GlobalGUI>.I.loadMainMenu.ShowBackground(SceneIndex.MainScene);
    }

    public void OnPause()
    {
        playerP1.OnPause();
        npcP2.OnPause();

        #if UNITY_ANDROID
        AndroidJavaClass unityClass = new AndroidJavaClass("com.hatred.regret.Dravovan");
        unityClass.CallStatic("oPause");
        #endif
    }

    public void OnResume()
    {
        playerP1.OnResume();
        npcP2.OnResume();
    }
}

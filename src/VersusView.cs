/*
 * Versus select screen in two phases: player 1 picks a fighter into GameManager.I.player, then
 * player 2 picks into GameManager.I.npc, and a stage is cycled into GameManager.I.map before
 * OnPlay starts the match. The p1Choose flag decides which slot and portrait OnChooseFighter
 * writes, and currentIndex tracks the single highlighted item. Setup builds the items once and
 * rebinds their buttons every time. WalkedIn resets the selections, which relies on fighterList
 * having been built by Setup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class VersusView : View
{
    public Text LBL_ZENIE;

    public Transform fighterListContent;
    public GameObject characterItem;

    List<CharacterItem> fighterList;
    /// <summary>
    /// True while player 1 is choosing and false during player 2's turn.
    /// </summary>
    bool p1Choose = false;
    /// <summary>
    /// Position of the highlighted item; fighterList has one item per config record, so it doubles
    /// as the config index.
    /// </summary>
    int currentIndex = 0;
    int currentMap = 0;

    public Image P1Image;
    public Image P2Image;
    public Text stageName;

    public GameObject P1DoneBtn;
    public GameObject P2DoneBtn;

    public override void Setup(ViewParams viewParams)
    {
        LBL_ZENIE.text = string.Format("x{0}", DataManager.I.zeni);

        if (fighterList == null)
        {
            InitFighterList();
        }
        // Runs on every Setup, so unlocks made elsewhere show up here.
        CheckUnlockData();
    }
    

    public override void WalkedIn()
    {
        AudioManager.I.PlayMusic(MusicIndex.VERUS);
        ResetData();
        GlobalGUI.I.loadUIView.EndLoadView();
    }

    void ResetData()
    {
        // The stage always restarts at the first map record.
        currentMap = 0;
        GameManager.I.map = 0;
        stageName.text = ConfigDataManager.configBattleMap.records[0].name;
        // The order matters: with the flag false, index 1 goes to the npc slot; with it true,
        // index 0 goes to the player slot and ends up highlighted. This needs at least two fighter
        // records.
        p1Choose = false;
        OnChooseFighter(1);
        p1Choose = true;
        OnChooseFighter(0);
        P1DoneBtn.SetActive(true);
        P2DoneBtn.SetActive(false);
    }

    void InitFighterList()
    {
        fighterList = new List<CharacterItem>();

        List<ConfigFighterRecord> records = ConfigDataManager.configFighter.records;
        for(int i = 0, max = records.Count; i < max; i++)
        {
            GameObject g = Instantiate(characterItem);
            g.transform.SetParent(fighterListContent);
            g.transform.localScale = Vector3.one;
            fighterList.Add(g.GetComponent<CharacterItem>());
        }
    }

    void CheckUnlockData()
    {
        List<ConfigFighterRecord> records = ConfigDataManager.configFighter.records;
        for (int i = 0, max = records.Count; i < max; i++)
        {
            // A copy for the lambda, since the for-loop variable is shared by all captures.
            int fighterIndex = i;
            CharacterItem character = fighterList[i];
            // The items are reused across Setups, so old handlers are cleared; otherwise each
            // visit would stack another listener.
            character.BTN_CHOOSE.onClick.RemoveAllListeners();
            character.SetChoosed(false);
            if (DataManager.I.IsUnlockCharacter(ConfigDataManager.configFighter.records[i].name))
            {
                character.ShowData(ConfigDataManager.configFighter.records[i].image, false);
                character.BTN_CHOOSE.onClick.AddListener(()=> {
                    AudioManager.I.PlaySound(MenuSoundIndex.CHOOSE);
                    OnChooseFighter(fighterIndex);
                });
                
            }
            else
            {
                // A locked fighter stays clickable but only shows a message.
                character.ShowLock();
                character.BTN_CHOOSE.onClick.AddListener(()=> {
                    AudioManager.I.PlaySound(MenuSoundIndex.CHOOSE);
                    MessageDialogParams msg = new MessageDialogParams();
                    msg.msg = "This warrior hasn't unlocked!!";
                    DialogManager.Show(DialogIndex.MessageDialog,msg);
                });
                
            }
        }
    }

    void OnChooseFighter(int chooseIndex)
    {
        ConfigFighterRecord record = ConfigDataManager.configFighter.records[chooseIndex];
        if(p1Choose)
        {
            GameManager.I.player = chooseIndex;
            P1Image.sprite = Resources.Load<Sprite>(string.Format(GameConfig.INTRO_PATH,record.image));
        }
        else
        {
            GameManager.I.npc = chooseIndex;
            P2Image.sprite = Resources.Load<Sprite>(string.Format(GameConfig.INTRO_PATH, record.image));
        }
        // Unhighlights the old item before highlighting the new one: with currentIndex 0 and a
        // choice of 3, item 0 turns off, item 3 turns on, and currentIndex becomes 3.
        fighterList[currentIndex].SetChoosed(false);
        fighterList[chooseIndex].SetChoosed(true);
        currentIndex = chooseIndex;
    }

    public void OnP1ChooseDone()
    {
        // Switches to player 2's turn and re-highlights the npc choice, which ResetData or an
        // earlier pass has set.
        P1DoneBtn.SetActive(false);
        P2DoneBtn.SetActive(true);
        p1Choose = false;
        OnChooseFighter(GameManager.I.npc);
        AudioManager.I.PlaySound(MenuSoundIndex.CLICK);
    }

    public void OnP2ChooseDone()
    {
        AudioManager.I.PlaySound(MenuSoundIndex.CLICK);
        GameManager.I.OnPlay();
    }

    public void OnChangeStage()
    {
        currentMap += 1;
        // Cycles the stages with wrap-around: with 3 maps, map 2 advances to 0.
        if(currentMap >= ConfigDataManager.configBattleMap.records.Count)
        {
            currentMap = 0;
        }
        GameManager.I.map = currentMap;
        ConfigBattleMapRecord record = ConfigDataManager.configBattleMap.records[currentMap];
        stageName.text = record.name;
        AudioManager.I.PlaySound(MenuSoundIndex.CLICK);
    }

    

    public void OnBack()
    {
        AudioManager.I.PlaySound(MenuSoundIndex.BACK);
        // During player 1's turn, Back leaves the screen; during player 2's turn, it returns to
        // player 1 and re-highlights their choice.
        if(p1Choose)
        {
            GlobalGUI.I.loadUIView.StartoadView(()=> {
                ViewManager.SwitchView(ViewIndex.SelectModeView);
            });
            
        }
        else
        {
            P1DoneBtn.SetActive(true);
            P2DoneBtn.SetActive(false);
            p1Choose = true;
            OnChooseFighter(GameManager.I.player);
        }
       
    }

    public override bool PreWalkIn()
    {
        UI2DManager.I.ShowUI(UI2DManager.UI2D.ARCADE);
        return base.PreWalkIn();
    }

    /// <summary>
    /// Stops the music started in WalkedIn.
    /// </summary>
    public override void WalkedOut()
    {
        AudioManager.I.StopMusic();
    }
}

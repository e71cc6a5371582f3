/*
 * Runs the arcade fighter select screen. Setup shows the zeni count, creates one CharacterItem per
 * fighter config record on the first call only, then rewires every item's button by unlock state.
 * WalkedIn resets the stage to the first battle map, selects fighter 0 and ends the loading
 * overlay. OnChangeStage cycles the maps, and OnFight hands the chosen index to GameManager and
 * starts play. currentIndex and currentMap hold the selection, and GameManager.map is kept equal
 * to currentMap.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ArcadeView : View
{
	public Text LBL_ZENIE;
	public Transform fighterListContent;
	public GameObject characterItem;
	/// <summary>
	/// Filled in config record order, so a list index is the same as a fighter record index
	/// everywhere in this class.
	/// </summary>
	List<CharacterItem> fighterList;
	int currentIndex = 0;
	int currentMap = 0;

    public Image charImage;
    public Text stageName;

	public override void Setup(ViewParams viewParams) {
		LBL_ZENIE.text = string.Format("x{0}", SingletonMono<DataManager>.I.zeni); 
		// Later Setup calls reuse the existing items and only refresh their lock state and
		// listeners.
		if (fighterList == null)
			InitFighterList ();
		CheckUnlockData ();
	}

	public override void WalkedIn()
	{
		SingletonMono<AudioManager>.I.PlayMusic (MusicIndex.ARCADE);
		// currentMap and GameManager.map are reset together so the shown stage name matches the
		// map the battle will use.
		currentMap = 0;
		SingletonMono<GameManager>.I.map = 0;
		stageName.text = ConfigDataManager.configBattleMap.records [0].name;
		// Selects the first fighter by default and clears the highlight on whichever item was
		// chosen before.
		OnChooseFighter (0);
		SingletonMono<GlobalGUI>.I.loadUIView.EndLoadView (null);
	}

	void InitFighterList(){
		fighterList = new List<CharacterItem> ();
		int fighterNumber = ConfigDataManager.configFighter.records.Count;
		for (int i = 0; i < fighterNumber; i++) {
			GameObject newItem = Instantiate (characterItem);
			newItem.transform.SetParent (fighterListContent);
			newItem.transform.localScale = Vector3.one;
            fighterList.Add (newItem.GetComponent<CharacterItem> ());
        }
	}

	void CheckUnlockData(){
		int fighterNumber = ConfigDataManager.configFighter.records.Count;
		for (int i = 0; i < fighterNumber; i++) {
			// Copies i so each lambda captures its own index; the for-loop variable itself would
			// end at fighterNumber for every listener.
			int fighterIndex = i;
			CharacterItem item = fighterList [i];
			// Clearing listeners first keeps repeated Setup calls from stacking handlers on the
			// same button.
			item.BTN_CHOOSE.onClick.RemoveAllListeners ();
			item.SetChoosed (false);
			if (SingletonMono<DataManager>.I.IsUnlockCharacter(ConfigDataManager.configFighter.records[i].name)) {
				item.ShowData (ConfigDataManager.configFighter.records [i].image, false);
				item.BTN_CHOOSE.onClick.AddListener (() => {
					SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CHOOSE);
					OnChooseFighter (fighterIndex);
				});
			} else {
				item.ShowLock ();
				item.BTN_CHOOSE.onClick.AddListener (() => {
					SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CHOOSE);
					MessageDialogParams dialogParam = new MessageDialogParams();
					dialogParam.msg = "This warrior hasn't unlocked!!";
					DialogManager.Show(DialogIndex.MessageDialog, dialogParam);
				});
			}
		}
	}

	void OnChooseFighter(int chooseIndex){
		ConfigFighterRecord fighterConfig = ConfigDataManager.configFighter.records [chooseIndex];
        charImage.sprite = Resources.Load<Sprite>(string.Format(GameConfig.INTRO_PATH, fighterConfig.image));
		// currentIndex still holds the old choice here; if chooseIndex equals it, the item still
		// ends highlighted because true is set last.
		fighterList [currentIndex].SetChoosed (false);
		fighterList[chooseIndex].SetChoosed (true);
		currentIndex = chooseIndex;
	}

	public void OnChangeStage(){
		currentMap++;
		// Wraps around: with 3 maps, 2 goes to 3 and is reset to 0.
		if (currentMap >= ConfigDataManager.configBattleMap.records.Count)
			currentMap = 0;
		SingletonMono<GameManager>.I.map = currentMap;
		stageName.text = ConfigDataManager.configBattleMap.records [currentMap].name;
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
	}

	public void OnFight(){
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
		SingletonMono<GameManager>.I.player = currentIndex;
		SingletonMono<GameManager>.I.OnPlay ();
	}

	public void OnBack(){
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.BACK);
		// The switch to SelectModeView runs as the callback handed to the loading view, not right
		// away.
		SingletonMono<GlobalGUI>.I.loadUIView.StartoadView (()=> {
			ViewManager.SwitchView(ViewIndex.SelectModeView);
		});
	}

	public override bool PreWalkIn()
	{
		SingletonMono<UI2DManager>.I.ShowUI (UI2DManager.UI2D.ARCADE);
		// Shows the arcade 2D UI, then returns whatever the base View returns.
		return base.PreWalkIn();
	}

	public override void WalkedOut()
	{
		SingletonMono<AudioManager>.I.StopMusic ();
	}
}

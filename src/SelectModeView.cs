/*
 * Lets the player choose a game mode and difficulty, and redraws the mode card from config
 * whenever either one changes. Difficulty starts from the saved value, and every change is saved
 * at once. On Go, both choices are written into the game manager before switching to the arcade or
 * versus view.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectModeView : View {

	public Text LBL_ZENI;
	public Text LBL_MODE_NAME;
	public Image IMG_TRAINER;
	public Text LBL_REWARD;
	public Text LBL_DIFFICULT;
	public Text LBL_RULE;

	/// <summary>
	/// Setup replaces only the difficulty, so the mode keeps whatever this instance last held.
	/// </summary>
	GameMode currentGameMode = GameMode.VERSUS;
	GameDifficult currentDifficult = GameDifficult.EASY;

	public override void Setup (ViewParams viewParams)
	{
		LBL_ZENI.text = string.Format("x{0}", SingletonMono<DataManager>.I.zeni);
		currentDifficult = SingletonMono<DataManager>.I.saveData.gameDifficult;

		ShowMode();
	}

	public override bool PreWalkIn()
	{
		SingletonMono<UI2DManager>.I.ShowUI(UI2DManager.UI2D.ARCADE);
		return base.PreWalkIn();
	}

	public override void WalkedIn ()
	{
		SingletonMono<AudioManager>.I.PlayMusic(MusicIndex.MAIN);
		SingletonMono<GlobalGUI>.I.loadUIView.EndLoadView(null);
	}

	public override void WalkedOut() {
		SingletonMono<AudioManager>.I.StopMusic();
	}

	public void OnSelectMode(int mode)
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CHOOSE);
		currentGameMode = (GameMode)mode;

		ShowMode();
	}

	void ShowMode()
	{
		// Config records are grouped four per difficulty. For example, difficulty value 2 with
		// mode value 1 reads record 2*4+1 = 9.
		int index = (int)currentDifficult * 4 + (int)currentGameMode;

		ConfigGameModeRecord mode = ConfigDataManager.configGameMode.GetRecord(index);
		LBL_MODE_NAME.text = string.Format("{0} MODE", mode.name);
		IMG_TRAINER.sprite = Resources.Load<Sprite>(string.Format(GameConfig.INTRO_PATH, mode.trainer_img));
		LBL_RULE.text = mode.rule;

		LBL_DIFFICULT.text = string.Format("DIFFICULTY: {0}", currentDifficult.ToString());

		if(currentGameMode == GameMode.SURVIVAL)
		{
			// Survival shows a placeholder instead of the record's reward.
			LBL_REWARD.text = "x???";
		}
		else
		{
			LBL_REWARD.text = string.Format("x {0}", mode.reward);
		}
	}
		
	public void OnDifficultChange()
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CHOOSE);

		// Cycles EASY, MEDIUM, HARD and back to EASY; any other value also falls to EASY.
		if(currentDifficult == GameDifficult.EASY)
		{
			currentDifficult = GameDifficult.MEDIUM;
		}
		else if(currentDifficult == GameDifficult.MEDIUM)
		{
			currentDifficult = GameDifficult.HARD;
		}
		else
		{
			currentDifficult = GameDifficult.EASY;
		}

		SingletonMono<DataManager>.I.saveData.gameDifficult = currentDifficult;
		SingletonMono<DataManager>.I.SaveGameData();

		ShowMode();
	}

	public void OnGo()
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

		SingletonMono<GameManager>.I.gameMode = currentGameMode;
		SingletonMono<GameManager>.I.gameDifficult = currentDifficult;

		// Arcade and survival share the arcade view; every other mode goes to the versus view.
		if(currentGameMode == GameMode.ARCADE || currentGameMode == GameMode.SURVIVAL)
		{
			SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(delegate(){
				ViewManager.SwitchView(ViewIndex.ArcadeView);
			});
		}
		else
		{
			SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(delegate(){
				ViewManager.SwitchView(ViewIndex.VersusView);
			});
		}
	}

	public void OnBack()
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.BACK);
		SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(delegate(){
			ViewManager.BackEmptyWithView(ViewIndex.MenuView);
		});
	}
}

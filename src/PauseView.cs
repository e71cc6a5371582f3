/*
 * Pauses the game on entry by calling the game manager and freezing Time.timeScale. Resume and
 * exit both set timeScale back to 1 before leaving; exit also clears game state and shows the main
 * scene background.
 */
using UnityEngine;

public class PauseView : View {

	public override bool PreWalkIn()
	{
		SingletonMono<InGameManager>.I.OnPause();	
		Time.timeScale = 0f;
		return base.PreWalkIn();
	}

	public void OnHelp()
	{
		ViewManager.SwitchView(ViewIndex.HelpView);
	}

	public void OnExit()
	{
		Time.timeScale = 1f;
		SingletonMono<GameManager>.I.ClearToMenu();
		ViewManager.BackEmptyWithView(ViewIndex.EmptyView, null, delegate{
			SingletonMono<GlobalGUI>.I.loadMainMenu.ShowBackground(SceneIndex.MainScene);
		});
	}

	public void OnResume()
	{
		Time.timeScale = 1f;
		SingletonMono<InGameManager>.I.OnResume();
		ViewManager.BackEmptyWithView(ViewIndex.EmptyView);
	}
}

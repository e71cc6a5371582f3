/*
 * Shows and toggles the sound and music flags kept on the data manager. It also opens the credits
 * and returns to the menu behind the loading screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingView : View 
{
	public Text LBL_SOUND;
	public Text LBL_MUSIC;

	/// <summary>
	/// The labels are written only here and in the two toggles, so they show the flags as read at
	/// setup.
	/// </summary>
	public override void Setup(ViewParams viewParams) 
	{
		//Sound
		if(SingletonMono<DataManager>.I.isSoundOn) {
			LBL_SOUND.text = "ON";
		}
		else {
			LBL_SOUND.text = "OFF";
		}

		//Music
		if(SingletonMono<DataManager>.I.isMusicOn) {
			LBL_MUSIC.text = "ON";
		}
		else {
			LBL_MUSIC.text = "OFF";
		}
	}

	public override void WalkedIn()
	{
		SingletonMono<GlobalGUI>.I.loadUIView.EndLoadView(null);
	}

	public void OnSoundChange()
	{
		// The sound flag is flipped before the click plays, the reverse of the order in
		// OnMusicChange.
		SingletonMono<DataManager>.I.isSoundOn = !SingletonMono<DataManager>.I.isSoundOn;

		if(SingletonMono<DataManager>.I.isSoundOn) {
			LBL_SOUND.text = "ON";
		}
		else {
			LBL_SOUND.text = "OFF";
		}

		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
	}
		
	public void OnMusicChange()
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
		SingletonMono<DataManager>.I.isMusicOn = !SingletonMono<DataManager>.I.isMusicOn;

		if(SingletonMono<DataManager>.I.isMusicOn) {
			LBL_MUSIC.text = "ON";
		}
		else {
			LBL_MUSIC.text = "OFF";
		}
	}

	public void OnCredit()
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
		SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(delegate(){
			ViewManager.SwitchView(ViewIndex.CreditView);
		});
	}

	public void OnClose()
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.BACK);
		SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(delegate(){
			ViewManager.BackEmptyWithView(ViewIndex.MenuView);
		});
	}
}

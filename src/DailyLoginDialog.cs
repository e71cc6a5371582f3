/*
 * Adds 15 zeni each time Setup runs, so every showing pays out; OK hides the dialog.
 */
using UnityEngine;

public class DailyLoginDialog : BaseDialog 
{
	public override void Setup(DialogParams dialogParams){
		SingletonMono<DataManager>.I.AddZeni (15);
	}

	public void OnOK(){
		SingletonMono<AudioManager>.I.PlaySound (MenuSoundIndex.CLICK);
		DialogManager.Hide ();
	}
}

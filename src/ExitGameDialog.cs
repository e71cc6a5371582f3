/*
 * Quits the application on OK; Cancel plays a click and hides the dialog.
 */
using UnityEngine;

public class ExitGameDialog : BaseDialog 
{
	public void OnOK(){
		Application.Quit ();
	}

	public void OnCancel(){
		SingletonMono<AudioManager>.I.PlaySound (MenuSoundIndex.CLICK);
		DialogManager.Hide ();
	}
}

/*
 * Shows a zeni amount passed in parameters; OK plays a click and hides the top dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyZeniDialog : BaseDialog 
{
	public Text LBL_ZENI;
	
	public override void Setup(DialogParams dialogParams){
		// The as-cast gives null for null or other parameter types, and the next line then throws.
		BuyZeniDialogParams param = dialogParams as BuyZeniDialogParams;
		LBL_ZENI.text = string.Format("x{0}", param.zeni);
	}

	public void OnOK(){
		SingletonMono<AudioManager>.I.PlaySound (MenuSoundIndex.CLICK);
		DialogManager.Hide ();
	}
}

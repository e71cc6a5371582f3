/*
 * Cell in the fighter list: swaps the background sprite for normal, chosen or locked, and shows or
 * hides the avatar image.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterItem : MonoBehaviour 
{
	public Sprite SPR_ACTIVE;
	public Sprite SPR_NORMAL;
	public Sprite SPR_UNKNOW;
	public Button BTN_CHOOSE;
	public Image IMG_BG;
	public Image IMG_AVATAR;

	public void ShowData(string image, bool isUnlocked) {
		// Loads the avatar by formatting MENU_AVATAR_PATH with the image name; a missing resource
		// leaves the sprite null.
		IMG_AVATAR.sprite = Resources.Load<Sprite>(string.Format(GameConfig.MENU_AVATAR_PATH, image));
		IMG_AVATAR.gameObject.SetActive (true);
	}

	public void ShowLock(){
		IMG_AVATAR.gameObject.SetActive (false);
		IMG_BG.sprite = SPR_UNKNOW;
	}

	public void SetChoosed(bool isChoosed){
		if (isChoosed)
			IMG_BG.sprite = SPR_ACTIVE;
		else
			IMG_BG.sprite = SPR_NORMAL;
	}
}

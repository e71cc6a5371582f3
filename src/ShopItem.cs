/*
 * One fighter entry in the shop. SetUnlocked shows either the unlock button or the unlocked
 * marker, never both.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItem : MonoBehaviour {

	public Button BTN_UNLOCK;
	public Image IMG_FIGHTER;
	public Text LBL_PRICE;
	public GameObject OBJ_UNLOCKED;

	[HideInInspector]
	public int fighterIndex;

	public void SetUnlocked(bool isUnlocked)
	{
		BTN_UNLOCK.gameObject.SetActive(!isUnlocked);
		OBJ_UNLOCKED.SetActive(isUnlocked);
	}
}

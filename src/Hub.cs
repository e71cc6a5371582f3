using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One fighter's portrait, HP bar and KI bar in the battle GUI.
/// </summary>
public class Hub : MonoBehaviour
{
    public Image avatar;
    public Image hpBar;
    public Image kiBar;
    public Text hpText;
    public Text kiText;

    public void SetAvatar(string image)
    {
        avatar.sprite = Resources.Load<Sprite>(string.Format(GameConfig.INGAME_AVATAR_PATH, image));
    }

    public void SetHP(int hp, int maxHP)
    {
        hpBar.fillAmount = (float)hp / maxHP;
        hpText.text = string.Format("{0}/{1}", hp, maxHP);
    }

    public void SetKI(float ki, float maxKI)
    {
        kiBar.fillAmount = ki / maxKI;
        kiText.text = string.Format("{0}/{1}", (int)ki, (int)maxKI);
    }
}

using UnityEngine;

/// <summary>
/// Main scene backgrounds behind the menu views; ShowUI activates one and hides the others.
/// </summary>
public class UI2DManager : SingletonMono<UI2DManager>
{
    public enum UI2D { MENU, ARCADE, SHOP }

    public GameObject menuBackground;
    public GameObject arcadeBackground;
    public GameObject shopBackground;

    public void ShowUI(UI2D ui)
    {
        menuBackground.SetActive(ui == UI2D.MENU);
        arcadeBackground.SetActive(ui == UI2D.ARCADE);
        shopBackground.SetActive(ui == UI2D.SHOP);
    }
}

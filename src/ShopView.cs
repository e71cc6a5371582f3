/*
 * Shop screen that lists lockable fighters from the fighter config and lets the player spend zeni
 * to unlock them. Setup refreshes the balance label and builds the item list once, adding items
 * only for records with a nonzero unlock_price. Each item stores its config index. The unlock
 * button of a locked item calls UnlocFighter, which checks the balance, asks DataManager to unlock
 * the fighter, and then refreshes the label and the matching item. Navigation first starts the
 * loading overlay, then switches view from its callback, and WalkedIn ends that overlay.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ShopView : View
{
    public Text zenie;

    public Transform itemListRoot;
    public GameObject shopItem;
    /// <summary>
    /// Stays null until the first Setup, so it also marks that the items are already built.
    /// </summary>
    List<ShopItem> shopItemList = null;
    public override void Setup(ViewParams viewParams)
    {
        // The balance is refreshed on every Setup, even when the list is not rebuilt.
        zenie.text = string.Format("x{0}", DataManager.I.zeni);

        InitShopItem();
    }

    public override bool PreWalkIn()
    {
        UI2DManager.I.ShowUI(UI2DManager.UI2D.SHOP);
        return base.PreWalkIn();
    }

    public override void WalkedIn()
    {
        AudioManager.I.PlayMusic(MusicIndex.ARCADE);
        GlobalGUI.I.loadUIView.EndLoadView();
    }

    public override void WalkedOut()
    {
        AudioManager.I.StopMusic();
    }

    void InitShopItem()
    {
        if(shopItemList != null)
        {
            return;
        }
        shopItemList = new List<ShopItem>();

        List<ConfigFighterRecord> infolist = ConfigDataManager.configFighter.records;
        for(int i =0, max = infolist.Count; i < max; i++)
        {
            // Fighters with a price of 0 get no shop item at all.
            if(infolist[i].unlock_price == 0)
            {
                continue;
            }

            // Copies the loop variable, because a for-loop variable is shared by every lambda that
            // captures it; without the copy, every button would see the final value of i.
            int fighterIndex = i;

            GameObject g = Instantiate(shopItem);
            g.transform.SetParent(itemListRoot);
            // SetParent keeps world scale by default, so local scale is reset to keep the prefab's
            // size under the list root.
            g.transform.localScale = Vector3.one;
            ShopItem item = g.GetComponent<ShopItem>();
            item.IMG_FIGHTER.sprite = Resources.Load<Sprite>(string.Format(GameConfig.INTRO_PATH, infolist[i].image));
            // This is an index into the config records, not into shopItemList, because skipped
            // free fighters make the two diverge.
            item.fighterIndex = fighterIndex;
            // Lock state is read only when the list is built; after that, only UnlocFighter
            // changes what the items show.
            if(!DataManager.I.IsUnlockCharacter(infolist[i].name))
            {
                item.SetUnlocked(false);
                item.BTN_UNLOCK.onClick.RemoveAllListeners();
                item.BTN_UNLOCK.onClick.AddListener(()=> {
                    AudioManager.I.PlaySound(MenuSoundIndex.CHOOSE);
                    UnlocFighter(fighterIndex);
                });
                item.LBL_PRICE.text = string.Format("x{0}", infolist[i].unlock_price);

            }
            else
            {
                item.SetUnlocked(true);
            }

            shopItemList.Add(item);
        }
    }

    void UnlocFighter(int fighterIndex)
    {
        ConfigFighterRecord fighterRecord = ConfigDataManager.configFighter.records[fighterIndex];
        // An exact balance is enough, since the comparison is >=.
        if(DataManager.I.zeni >= fighterRecord.unlock_price)
        {
            DataManager.I.UnlockNewCharacter(fighterRecord.unlock_price,fighterRecord.name);
            zenie.text = string.Format("x{0}", DataManager.I.zeni);
            // Items are matched by fighterIndex rather than by position, because list positions
            // skip the free fighters.
            for (int i = 0, max = shopItemList.Count; i < max; i++)
            {
                if(shopItemList[i].fighterIndex == fighterIndex)
                {
                    shopItemList[i].SetUnlocked(true);
                }
            }
            MessageDialogParams msg = new MessageDialogParams();
            msg.msg = "You have unlocked a new warrior!!";
            DialogManager.Show(DialogIndex.MessageDialog,msg);
        }
        else
        {
            MessageDialogParams msg = new MessageDialogParams();
            msg.msg = "You don't have enough Zeni to unlock!!";
            DialogManager.Show(DialogIndex.MessageDialog, msg);
        }
    }

    public void OnIAP()
    {
        AudioManager.I.PlaySound(MenuSoundIndex.CHOOSE);
        // The view switch is deferred until the loading overlay calls back.
        GlobalGUI.I.loadUIView.StartoadView(() =>
        {
            ViewManager.SwitchView(ViewIndex.IAPShopView);
        });
    }

    public void OnBack()
    {
        AudioManager.I.PlaySound(MenuSoundIndex.BACK);
        GlobalGUI.I.loadUIView.StartoadView(() =>
        {
            ViewManager.BackEmptyWithView(ViewIndex.MenuView);
        });
    }

   
}

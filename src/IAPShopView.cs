using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class IAPShopView : View
{
	public GameObject OBJ_REMOVE_ADS;
	public Text LBL_ZENIE;

	public override void Setup(ViewParams viewParams)
	{
		this.LBL_ZENIE.text = string.Format("x{0}", SingletonMono<DataManager>.I.zeni);
		if (SingletonMono<DataManager>.I.saveData.isUnlockAds)
		{
			this.OBJ_REMOVE_ADS.SetActive(false);
		}
		else
		{
			this.OBJ_REMOVE_ADS.SetActive(true);
		}
	}

    public override bool PreWalkIn()
    {
        SingletonMono<UI2DManager>.I.ShowUI(UI2DManager.UI2D.SHOP);
        return base.PreWalkIn();
    }

    public override void WalkedIn()
    {
        SingletonMono<AudioManager>.I.PlayMusic(MusicIndex.ARCADE);
        SingletonMono<GlobalGUI>.I.loadUIView.EndLoadView(null);
    }

    public override void WalkedOut() {
        SingletonMono<AudioManager>.I.StopMusic();
    }

    override public void Refresh()
    {
		this.LBL_ZENIE.text = string.Format("x{0}", SingletonMono<DataManager>.I.zeni);

		if(SingletonMono<DataManager>.I.saveData.isUnlockAds)
		{
			this.OBJ_REMOVE_ADS.SetActive(false);
		}
		else
		{
			this.OBJ_REMOVE_ADS.SetActive(true);
		}
    }

	public void OnBuyAds()
	{
#if UNITY_ANDROID

		if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || 
			Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
		{
			AndroidJavaClass Mainclass = new AndroidJavaClass("com.hatred.regret.Ryze");
			Mainclass.CallStatic("oShowAd", "OnBuyAds");

			SingletonMono<DataManager>.I.AddZeni(50);
			ViewManager.RefreshView();
		}
		else
		{
			AndroidJavaClass Mainclass = new AndroidJavaClass("com.hatred.regret.Ryze");
			Mainclass.CallStatic("oPushMessage", "No Internet!");
		}
#endif
	}

	public void OnBuy099()
	{
#if UNITY_ANDROID

		if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || 
			Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
		{
			AndroidJavaClass Mainclass = new AndroidJavaClass("com.hatred.regret.Ryze");
			Mainclass.CallStatic("oShowAd", "OnBuy099");

			SingletonMono<DataManager>.I.AddZeni(50);
			ViewManager.RefreshView();
		}
		else
		{
			AndroidJavaClass Mainclass = new AndroidJavaClass("com.hatred.regret.Ryze");
			Mainclass.CallStatic("oPushMessage", "No Internet!");
		}
#endif
    }

	public void OnBuy199()
	{
#if UNITY_ANDROID

		if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || 
			Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
		{
			AndroidJavaClass Mainclass = new AndroidJavaClass("com.hatred.regret.Ryze");
			Mainclass.CallStatic("oShowAd", "OnBuy199");

			SingletonMono<DataManager>.I.AddZeni(50);
			ViewManager.RefreshView();
		}
		else
		{
			AndroidJavaClass Mainclass = new AndroidJavaClass("com.hatred.regret.Ryze");
			Mainclass.CallStatic("oPushMessage", "No Internet!");
		}
#endif
	}

	public void OnBack()
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.BACK);
		SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(delegate(){
			ViewManager.SwitchPrevious();
		});
	}

}

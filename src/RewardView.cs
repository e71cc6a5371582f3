using UnityEngine;
using UnityEngine.UI;

public class RewardView : View {

	public Text LBL_TITLE;
	public Text LBL_ZENIE;
	public Text LBL_REWARD;
	public Text LBL_BONUS;

	public GameObject BTN_CLAIM;
	public GameObject BTN_CLAIM_ADS;
	public GameObject BTN_MAIN_MENU;
	public GameObject BTN_REPLAY;

	int reward;
	int bonus;

	public override void Setup(ViewParams viewParams)
	{
		SingletonMono<InGameGUI>.I.HideAll();

		LBL_ZENIE.text = string.Format("x{0}", SingletonMono<DataManager>.I.zeni);

		//Win
		if(SingletonMono<GameManager>.I.isWin)
		{
			LBL_TITLE.text = "YOU WIN";

			//Prefect Win
			if(SingletonMono<GameManager>.I.isPrefectWin)
			{
				bonus = 5;
			}
			else
			{
				bonus = 0;
			}

			reward = SingletonMono<GameManager>.I.GetZenieReward();

			LBL_REWARD.text = string.Format("x{0}", reward);
			LBL_BONUS.text = string.Format("x{0}", bonus);

			BTN_MAIN_MENU.SetActive(false);
			BTN_REPLAY.SetActive(false);
			BTN_CLAIM.SetActive(true);
			BTN_CLAIM_ADS.SetActive(true);

			if(SingletonMono<DataManager>.I.saveData.rewardVideoView >= GameConfig.MAX_VIEW_ADS_REWARD)
			{
				BTN_CLAIM_ADS.SetActive(false);
			}
		}
		else
		{
			bonus = (int)SingletonMono<GameManager>.I.totalBonus;
			reward = SingletonMono<GameManager>.I.GetZenieReward();

			if(SingletonMono<GameManager>.I.gameMode == GameMode.SURVIVAL && reward != 0)
			{
				LBL_TITLE.text = "RESULT";

				LBL_REWARD.text = string.Format("x{0}", reward);
				LBL_BONUS.text = string.Format("x{0}", bonus);

				BTN_CLAIM.SetActive(true);
				BTN_CLAIM_ADS.SetActive(true);

				BTN_MAIN_MENU.SetActive(false);
				BTN_REPLAY.SetActive(false);

				if(SingletonMono<DataManager>.I.saveData.rewardVideoView >= GameConfig.MAX_VIEW_ADS_REWARD)
				{
					BTN_CLAIM_ADS.SetActive(false);
				}
			}
			else
			{
				LBL_TITLE.text = "DEFEAT";
				LBL_REWARD.text = "x0";
				LBL_BONUS.text = "x0";

				BTN_CLAIM.SetActive(false);
				BTN_CLAIM_ADS.SetActive(false);

				BTN_MAIN_MENU.SetActive(true);
				BTN_REPLAY.SetActive(true);
			}
		}

		//Daily Mission
		if(SingletonMono<GameManager>.I.gameMode == GameMode.ARCADE)
		{
			SingletonMono<DataManager>.I.UpdateDailyMission(2, 1);
		}
		else if(SingletonMono<GameManager>.I.gameMode == GameMode.VERSUS)
		{
			SingletonMono<DataManager>.I.UpdateDailyMission(1, 1);
		}
		else if(SingletonMono<GameManager>.I.gameMode == GameMode.SURVIVAL)
		{
			SingletonMono<DataManager>.I.UpdateDailyMission(3, 1);
		}
	}

	public override void WalkedIn()
	{
		SingletonMono<AdsManager>.I.ShowAds();
		base.WalkedIn();
	}

	public void OnClaim()
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

		SingletonMono<DataManager>.I.AddZeni(reward + bonus);
		SingletonMono<GameManager>.I.ClearToMenu();
		SingletonMono<InGameManager>.I.ChangeScene();
	}

	public void OnClaimAds()
	{
		reward *= 2;
		bonus *= 2;

		LBL_REWARD.text = string.Format("x{0}", reward);
		LBL_BONUS.text = string.Format("x{0}", bonus);

		BTN_CLAIM_ADS.SetActive(false);
		SingletonMono<DataManager>.I.saveData.rewardVideoView++;

		//Daily Mission
		SingletonMono<DataManager>.I.UpdateDailyMission(4, 1);

		#if UNITY_ANDROID
		AndroidJavaClass Mainclass = new AndroidJavaClass("com.hatred.regret.Ryze");
		Mainclass.CallStatic("oVideo");
		#endif
	}

	public void OnMainMenu()
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
		SingletonMono<GameManager>.I.ClearToMenu();
		SingletonMono<InGameManager>.I.ChangeScene();
	}

	public void OnReplay()
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.PICK);

		if(SingletonMono<GameManager>.I.gameMode == GameMode.VERSUS)
		{
			SingletonMono<GameManager>.I.ResetVernusMatch();
		}
		else
		{
			SingletonMono<GameManager>.I.ResetNewMatch();
		}

		SingletonMono<InGameManager>.I.ChangeScene();

		#if UNITY_ANDROID
		AndroidJavaClass Mainclass = new AndroidJavaClass("com.hatred.regret.Ryze");
		Mainclass.CallStatic("oAgainGame");
		#endif
	}
		
	void HandleBackgroundVideoFinished(bool isFinished)
	{
		if(isFinished)
		{
			reward *= 2;
			bonus *= 2;

			LBL_REWARD.text = string.Format("x{0}", reward);
			LBL_BONUS.text = string.Format("x{0}", bonus);

			BTN_CLAIM_ADS.SetActive(false);
			SingletonMono<DataManager>.I.saveData.rewardVideoView++;

			//Daily Mission
			SingletonMono<DataManager>.I.UpdateDailyMission(4, 1);
		}
	}
}

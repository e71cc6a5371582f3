/*
 * Runs the main menu. Setup refreshes per-day data, shows the version, and sets the daily-task and
 * daily-login markers. Each button plays a sound, then switches views behind the loading screen.
 * Daily login works on a day number, the whole days from DateTime.MinValue to today, compared with
 * the saved dayLogin. When they match, a coroutine counts down to local midnight once per second
 * and then shows the claim marker again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuView : View {

	public DailyTaskPanel OBJ_DAILY_TASK_PANEL;
	public GameObject OBJ_DAILY_TASK_NOTE;

	public Text LBL_DAILY_LOGIN_TIME;
	public GameObject OBJ_DAILY_LOGIN_NOTE;

	public Text LBL_VERSION;

	/// <summary>
	/// Setup resets this to closed; OnDailyMission flips it to choose between opening and closing
	/// the panel.
	/// </summary>
	bool dailyTaskPanelOpen = false;

	/// <summary>
	/// Seconds left in the local day, set by CheckDailyLogin and lowered each second by
	/// DailyLoginCountdown.
	/// </summary>
	int dailyLoginTime;

	public override void Setup(ViewParams viewParams) {

		SingletonMono<DataManager>.I.CheckResetNewDay();

		LBL_VERSION.text = "Version: " + Application.version;
		CheckDailyLogin();

		bool taskDone = OBJ_DAILY_TASK_PANEL.CheckDailyTask();
		OBJ_DAILY_TASK_NOTE.SetActive(taskDone);

		dailyTaskPanelOpen = false;
	}

	public override bool PreWalkIn()
	{
		SingletonMono<UI2DManager>.I.ShowUI(UI2DManager.UI2D.MENU);
		return base.PreWalkIn();
	}

	public override void WalkedIn() {
		SingletonMono<AudioManager>.I.PlayMusic(MusicIndex.MAIN);
		SingletonMono<GlobalGUI>.I.loadUIView.EndLoadView(delegate(){
			
		});
	}

	public override void WalkedOut() {
		SingletonMono<AudioManager>.I.StopMusic();
		// The coroutine is stopped by the same string name it was started with, since a name-based
		// stop only reaches coroutines started by name.
		StopCoroutine("DailyLoginCountdown");
	}

	public void OnStartGame()
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
		SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(delegate(){
			ViewManager.SwitchView(ViewIndex.SelectModeView);
		});
	}

	public void OnShop()
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
		SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(delegate(){
			ViewManager.SwitchView(ViewIndex.ShopView);
		});
	}

	public void OnHowToPlay()
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
		SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(delegate(){
			ViewManager.SwitchView(ViewIndex.TutorialView);
		});
	}

	public void OnSetting()
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
		SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(delegate(){
			ViewManager.SwitchView(ViewIndex.SettingView);
		});
	}

	public void OnDailyMission()
	{
		dailyTaskPanelOpen = !dailyTaskPanelOpen;

		if(dailyTaskPanelOpen)
		{
			SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
			OBJ_DAILY_TASK_PANEL.Open();
		}
		else
		{
			SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.BACK);
			OBJ_DAILY_TASK_PANEL.Close();
		}
		OBJ_DAILY_TASK_NOTE.SetActive(false);
	}

	public void OnDailyLoginReward()
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

		// A second tap on the same day skips the reward and only refreshes the label.
		if(System.DateTime.Today.Subtract(System.DateTime.MinValue).Days != SingletonMono<DataManager>.I.saveData.dayLogin)
		{
			SingletonMono<DataManager>.I.UpdateLoginReward(System.DateTime.Today.Subtract(System.DateTime.MinValue).Days);
			DialogManager.Show(DialogIndex.DailyLoginDialog);
		}

		CheckDailyLogin();
	}

	void CheckDailyLogin()
	{
		if(System.DateTime.Today.Subtract(System.DateTime.MinValue).Days != SingletonMono<DataManager>.I.saveData.dayLogin)
		{
			OBJ_DAILY_LOGIN_NOTE.SetActive(true);
			LBL_DAILY_LOGIN_TIME.text = "CAN CLAIM";
		}
		else
		{
			dailyLoginTime = TimeEndOfDay();
			// Stops any running countdown first, so two copies never decrement dailyLoginTime
			// together.
			StopCoroutine("DailyLoginCountdown");
			StartCoroutine("DailyLoginCountdown");
		}
	}

	IEnumerator DailyLoginCountdown()
	{
		OBJ_DAILY_LOGIN_NOTE.SetActive(false);

		// The label shows the value before it is decremented. A start of 3 shows 00:00:03,
		// 00:00:02 and 00:00:01, then CAN CLAIM.
		while(dailyLoginTime > 0)
		{
			LBL_DAILY_LOGIN_TIME.text = TimeToString(dailyLoginTime);
			dailyLoginTime--;
			yield return new WaitForSeconds(1f);
		}

		yield return null;

		OBJ_DAILY_LOGIN_NOTE.SetActive(true);
		LBL_DAILY_LOGIN_TIME.text = "CAN CLAIM";
	}

	int TimeEndOfDay()
	{
		System.DateTime now = System.DateTime.Now;
		// This is the last millisecond of today, and the cast truncates: at 23:00:00 the result is
		// 3599.
		System.DateTime end = new System.DateTime(now.Year, now.Month, now.Day, 23, 59, 59, 999);

		return (int)(end - now).TotalSeconds;
	}

	string TimeToString(int time)
	{
		// For example, 3725 seconds gives 01:02:05. Hours are not wrapped at 24.
		int second = time % 60;
		int minute = (time / 60) % 60;
		int hour = time / 3600;

		return string.Format("{0:D2}:{1:D2}:{2:D2}", hour, minute, second);
	}

	void Update () 
	{
		// GetKey stays true on every frame Escape is held, so this call runs once per held frame.
		if(Input.GetKey(KeyCode.Escape))
		{
			AndroidJavaClass Mainclass = new AndroidJavaClass("com.hatred.regret.Ryze");
			Mainclass.CallStatic("oQuitDialog");
			Mainclass.Dispose();
		}
	}
}

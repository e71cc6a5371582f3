/*
 * Slides a daily mission panel in and out and fills each slot from the mission config record of
 * the same index plus saved progress from DataManager. CheckDailyTask must run before Open or
 * Close, because it caches the RectTransform they tween. It also snaps the panel to the hidden
 * position, wires the claim buttons once, and returns whether any unclaimed mission has reached
 * its target. Claiming pays the reward, marks the mission claimed, calls UpdateDailyMission(5, 1)
 * and redraws.
 */
using UnityEngine;
using DG.Tweening;

public class DailyTaskPanel : MonoBehaviour 
{
	public DailyTaskItem[] dailyTaskList;
	RectTransform _rectTrans;
	bool isSetup = false;

	/// <summary>
	/// Hidden at x 210 and shown at x -210, both at y -270, tweened over 0.3 seconds.
	/// </summary>
	float posY = -270;
	float hidePosX = 210;
	float showPosX = -210;
	float showTime = 0.3f;

	public bool CheckDailyTask(){
		_rectTrans = GetComponent<RectTransform> ();
		// Resets to hidden on every check, so a panel left open snaps shut.
		_rectTrans.anchoredPosition = new Vector2 (hidePosX, posY);
		if (!isSetup) {
			SettupDailyTaskList ();
			isSetup = true;
		}
		return LoadDailyTaskData ();
	}

	bool LoadDailyTaskData(){
		bool isHasMissionCompleted = false;
		int taskNumber = dailyTaskList.Length;
		for (int i = 0; i < taskNumber; i++) {
			// Slot i pairs with config record i, so the config needs at least as many records as
			// dailyTaskList has slots.
			ConfigDailyMissionRecord configTask = ConfigDataManager.configDailyMission.records [i];
			DailyTaskData taskData = SingletonMono<DataManager>.I.GetDailyMission (configTask.id);
			// A claimed task shows target/target whatever its stored count is.
			if (taskData.isClaimed) {
				dailyTaskList [i].LBL_TASK_PROGRESS.text = string.Format ("PROGRESS: {0}/{1}", configTask.target, configTask.target);
				dailyTaskList [i].LBL_CLAIM.text = "CLAIMED";
				dailyTaskList [i].BTN_CLAIM.interactable = false;
			} else {
				// Example: target 3 and number 5 shows "PROGRESS: 3/3", enables the button and
				// makes the method return true.
				if (taskData.number >= configTask.target) {
					dailyTaskList [i].LBL_TASK_PROGRESS.text = string.Format ("PROGRESS: {0}/{1}", configTask.target, configTask.target);
					dailyTaskList [i].BTN_CLAIM.interactable = true;
					isHasMissionCompleted = true;
				} else {
					dailyTaskList [i].LBL_TASK_PROGRESS.text = string.Format ("PROGRESS: {0}/{1}", taskData.number, configTask.target);
					dailyTaskList [i].BTN_CLAIM.interactable = false;
				}
				dailyTaskList [i].LBL_CLAIM.text = "CLAIM";
			}
		}

		return isHasMissionCompleted;
	}

	void SettupDailyTaskList(){
		int totalTask = dailyTaskList.Length;
		for (int i = 0; i < totalTask; i++) {
			// Copy of i so each claim lambda keeps its own slot index.
			int index = i;
			ConfigDailyMissionRecord configTask = ConfigDataManager.configDailyMission.records [i];
			dailyTaskList[i].LBL_TASK_DESCRIPTION.text = configTask.desciption;
			dailyTaskList[i].LBL_REWARD.text = string.Format("x{0}", configTask.reward);
			dailyTaskList [i].BTN_CLAIM.onClick.RemoveAllListeners ();
			dailyTaskList [i].BTN_CLAIM.onClick.AddListener (()=> OnClaim(index));
		}
	}

	void OnClaim(int taskIndex){
		SingletonMono<AudioManager>.I.PlaySound (MenuSoundIndex.CHOOSE);
		ConfigDailyMissionRecord configTask = ConfigDataManager.configDailyMission.records [taskIndex];
		DailyTaskData taskData = SingletonMono<DataManager>.I.GetDailyMission (configTask.id);
		// Checks claimed state and target again, so a repeated or stale click pays nothing.
		if (taskData.isClaimed)
			return;
		if (taskData.number >= configTask.target) {
			SingletonMono<DataManager>.I.AddZeni (configTask.reward);
			SingletonMono<DataManager>.I.ClaimedDailyMission (configTask.id);
			SingletonMono<DataManager>.I.UpdateDailyMission (5, 1);
		}
		else
			return;

		// Redraws so the claimed slot reads CLAIMED and its button is disabled.
		LoadDailyTaskData ();
	}

	public void Open(){
		_rectTrans.DOAnchorPosX (showPosX, showTime);
	}

	public void Close(){
		_rectTrans.DOAnchorPosX (hidePosX, showTime);
	}
}

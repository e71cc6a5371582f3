/*
 * Holds the UI references for one daily task slot; DailyTaskPanel fills them.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyTaskItem : MonoBehaviour 
{
	public Text LBL_TASK_DESCRIPTION;
	public Text LBL_TASK_PROGRESS;
	public Text LBL_REWARD;
	public Text LBL_CLAIM;
	public Button BTN_CLAIM;
}

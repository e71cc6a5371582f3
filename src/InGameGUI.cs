/*
 * Singleton for the battle overlay: DOTween scale tweens show the ready, fight and KO banners on
 * timers, and coroutines run the end-of-fight and next-enemy camera sequences. ActEndFight and
 * ActShowNewEnemy clear startShowDeadOne, and their coroutines wait each frame until other code
 * sets it true. The end sequence then alternates the camera between players and switches to
 * RewardView; the next-enemy sequence asks InGameManager for a new NPC.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class InGameGUI : SingletonMono<InGameGUI> 
{
	public Hub p1Hub, p2Hub;
	public Transform readyImg, fightImg, koImg, winImg, loseImg;
	public GameObject menuBtn, pushBtn;
	
	/// <summary>
	/// Each waiting coroutine polls this every frame, so it stalls until the flag is set true.
	/// </summary>
	public bool startShowDeadOne;

	public void ExcuteReadyFX(){
		StartCoroutine (ReadyFX ());
	}

	IEnumerator ReadyFX(){
		// Timeline: grows over 0.2 s, holds about 1 s, shrinks over 0.2 s, and is deactivated 0.5
		// s later.
		readyImg.DOScale (1.0f, 0.2f);
		yield return new WaitForSeconds (1.0f);
		readyImg.DOScale (0.0f, 0.2f);
		yield return new WaitForSeconds (0.5f);
		readyImg.gameObject.SetActive (false);
	}

	public void ExcuteFightFX(){
		StartCoroutine (FightFX ());
	}

	IEnumerator FightFX(){
		fightImg.DOScale (1.0f, 0.2f);
		yield return new WaitForSeconds (1.0f);
		fightImg.gameObject.SetActive (false);
	}

	public void ExcuteWinFX(){
		StartCoroutine (WinFX ());
	}

	IEnumerator WinFX(){
		// KO is activated first and tweened to full scale after 1 s; 2 s later it is replaced by
		// the win banner.
		koImg.gameObject.SetActive (true);
		yield return new WaitForSeconds (1.0f);
		koImg.DOScale (1.0f, 0.2f);
		yield return new WaitForSeconds (2.0f);
		koImg.gameObject.SetActive (false);
		winImg.gameObject.SetActive (true);
	}

	public void ExcuteLoseFX(){
		StartCoroutine (LoseFX ());
	}

	IEnumerator LoseFX(){
		koImg.gameObject.SetActive (true);
		yield return new WaitForSeconds (1.0f);
		koImg.DOScale (1.0f, 0.2f);
		yield return new WaitForSeconds (2.0f);
		koImg.gameObject.SetActive (false);
		loseImg.gameObject.SetActive (true);
	}

	public void OnPause(){
		ViewManager.SwitchView (ViewIndex.PauseView);
	}

	public void HideAll(){
		koImg.gameObject.SetActive (false);
		loseImg.gameObject.SetActive (false);
		winImg.gameObject.SetActive (false);
	}

	public void ActEndFight(bool isPlayerWin){
		// Cleared before the coroutine starts, so it waits for a fresh signal rather than an old
		// one.
		startShowDeadOne = false;
		menuBtn.SetActive (false);

		if (isPlayerWin) {
			StartCoroutine(ActPlayerWin());
		}
		else {
			StartCoroutine (ActNPCWin ());
		}
	}

	IEnumerator ActPlayerWin(){
		// Camera goes to P2, waits for the flag, 3 s later to P1, 3 s later RewardView; ActNPCWin
		// runs the same steps with P1 and P2 swapped.
		SingletonMono<CameraFxHandle>.I.ShowP2();
		while (!startShowDeadOne) {
			yield return null;
		}
		yield return new WaitForSeconds (3);
		SingletonMono<CameraFxHandle>.I.ShowP1();
		yield return new WaitForSeconds (3);
		ViewManager.SwitchView (ViewIndex.RewardView);
	}

	IEnumerator ActNPCWin(){
		SingletonMono<CameraFxHandle>.I.ShowP1();
		while (!startShowDeadOne) {
			yield return null;
		}
		yield return new WaitForSeconds (3);
		SingletonMono<CameraFxHandle>.I.ShowP2();
		yield return new WaitForSeconds (3);
		ViewManager.SwitchView (ViewIndex.RewardView);
	}

	public void ActShowNewEnemy(){
		startShowDeadOne = false;
		StartCoroutine (ShowNewEnemy ());
	}

	IEnumerator ShowNewEnemy(){
		SingletonMono<CameraFxHandle>.I.ShowP2();
		while (!startShowDeadOne) {
			yield return null;
		}
		// One second after the flag, the next NPC enemy is created.
		yield return new WaitForSeconds (1);
		SingletonMono<InGameManager>.I.CreateNewNpcEnemy ();
	}
}

/*
 * Shows the pre-fight intro. Setup loads the player and NPC portraits from fighter config and
 * places them at x = -250 and x = 250. On walk-in, a coroutine slides them past each other so they
 * swap sides, and after a fixed wait it hands off to the battle loader.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PrepareFightView : View {

	public Image p1Image;
	public Image p2Image;

	public override void Setup(ViewParams viewParams)
	{
		base.Setup(viewParams);

		ConfigFighterRecord player = ConfigDataManager.configFighter.records[SingletonMono<GameManager>.I.player];
		p1Image.sprite = Resources.Load<Sprite>(string.Format(GameConfig.INTRO_PATH, player.image));

		ConfigFighterRecord enemy = ConfigDataManager.configFighter.records[SingletonMono<GameManager>.I.npc];
		p2Image.sprite = Resources.Load<Sprite>(string.Format(GameConfig.INTRO_PATH, enemy.image));

		p1Image.GetComponent<RectTransform>().anchoredPosition = new Vector2(-250, 0);
		p2Image.GetComponent<RectTransform>().anchoredPosition = new Vector2(250, 0);
	}

	public override void WalkedIn()
	{
		base.WalkedIn();
		SingletonMono<AudioManager>.I.PlayMusic(MusicIndex.PREPARE);
		StartCoroutine(Effect());
	}

	public override bool PreWalkIn()
	{
		SingletonMono<UI2DManager>.I.ShowUI(UI2DManager.UI2D.ARCADE);
		return base.PreWalkIn();
	}

	public override void WalkedOut() {
		SingletonMono<AudioManager>.I.StopMusic();
	}

	IEnumerator Effect()
	{
		// The tweens are not awaited. The second slide starts 0.5 s after the first, and the
		// battle starts 3.5 s after walk-in, once both 1 s slides have ended.
		p1Image.GetComponent<RectTransform>().DOAnchorPosX(250, 1f).SetEase(Ease.OutSine);
		yield return new WaitForSeconds(.5f);

		p2Image.GetComponent<RectTransform>().DOAnchorPosX(-250, 1f).SetEase(Ease.OutSine);
		yield return new WaitForSeconds(3f);

		EnterBattle();
	}

	void EnterBattle()
	{
		SingletonMono<GlobalGUI>.I.loadBattle.EnterBattle(delegate(){
			ViewManager.SwitchView(ViewIndex.EmptyView);
		});
	}
}

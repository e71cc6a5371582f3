using UnityEngine;

/// <summary>
/// Strong attack: a push forward whose animation lands SUPER_ATK_PUSH hits; the first push hit
/// (ReloadState) turns it into the blow. At the end StrongAtkThinging picks what follows.
/// </summary>
public class NPCSuperMoveState : BasicState {

	NpcControl _parent;

	SuperMoveData stateData;

	float _runStateTime;

	float _pushSpeed;

	Vector2 _pushDirection = Vector2.zero;

	bool isAtk;

	bool isAiThinking;

	public NPCSuperMoveState(NpcControl fighter)
	{
		_stateID = StateID.SuperMoveStateID;

		_parent = fighter;
	}

	public override void LoadData()
	{
		stateData = _parent.currentPowerData.superMoveData;
	}

	public override void EnterState()
	{
		_runStateTime = 0;

		isAtk = false;

		isAiThinking = false;

		_pushSpeed = stateData.spdMax;

		_pushDirection = _parent.GetAtkDirection();

		_parent.UpdateFacingEnemy();

		_parent.animator.Play(AnimationIndex.SUPER_PUSH);

		_parent.ghostEffect.RunGhostFx(_parent.currentPowerData.ghostColor);

		_parent.audioHandle.PlaySound(stateData.pushSound);
	}

	// a push that reached the opponent (null param) starts the blow; a blocked report changes nothing
	public override void ReloadState(ReloadStateParam reloadData = null)
	{
		if (!isAtk && reloadData == null)
		{
			isAtk = true;

			_runStateTime = 0;

			_parent.animator.Play(AnimationIndex.SUPER_ATK);

			_parent.audioHandle.PlaySound(stateData.atkSound);

			_parent.ghostEffect.StopGhostFx();
		}
	}

	public override void ExcuseState()
	{
		if (!isAtk && _runStateTime < stateData.moveTime)
		{
			_parent.moveHandler.moveATK(_pushDirection * _pushSpeed * Time.deltaTime);

			_pushSpeed = Mathf.Max(0f, _pushSpeed - stateData.friction * Time.deltaTime);
		}

		_runStateTime += Time.deltaTime;
	}

	public override void CheckNextState()
	{
		bool isEnd = isAtk ? _runStateTime > stateData.endAtkTime : _runStateTime > stateData.endMoveTime;

		if (isEnd && !isAiThinking)
		{
			isAiThinking = true;

			_parent.aiControl.StrongAtkThinging();
		}
	}

	public override void ExitState()
	{
		_parent.ghostEffect.StopGhostFx();
	}
}

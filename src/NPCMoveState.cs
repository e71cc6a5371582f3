/*
 * Each frame the state scales moveDirection by the power's moveSpd, moves through the map-clamped
 * handler and keeps facing the opponent; leaving it is up to the AI.
 */
using UnityEngine;

/// <summary>
/// Walks (flies) along moveDirection, which MoveStateThinking sets each frame.
/// </summary>
public class NPCMoveState : BasicState {

	NpcControl _parent;

	public Vector2 moveDirection = Vector2.zero;

	public NPCMoveState(NpcControl fighter)
	{
		_stateID = StateID.MoveStateID;

		_parent = fighter;
	}

	public override void EnterState()
	{
		_parent.animator.Play(AnimationIndex.MOVE);
	}

	public override void ExcuseState()
	{
		Vector2 spd = _parent.currentPowerData.moveSpd;

		// Each axis scales separately: direction (1, 0.5) with moveSpd (200, 100) gives (200, 50)
		// per second before deltaTime.
		Vector2 velocity = new Vector2(moveDirection.x * spd.x, moveDirection.y * spd.y);

		_parent.moveHandler.move(velocity * Time.deltaTime);

		_parent.UpdateFacingEnemy();
	}

	public override void CheckNextState()
	{
		_parent.aiControl.MoveStateThinking();
	}
}

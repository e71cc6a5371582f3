/// <summary>
/// Plays idle and turns to face the opponent each frame, and each frame asks the AI's
/// IdleStateThinking for the next step.
/// </summary>
public class NPCIdleState : BasicState {

	NpcControl _parent;

	public NPCIdleState(NpcControl fighter)
	{
		_stateID = StateID.IdleStateID;

		_parent = fighter;
	}

	public override void EnterState()
	{
		_parent.animator.Play(AnimationIndex.IDLE);
	}

	public override void ExcuseState()
	{
		_parent.UpdateFacingEnemy();
	}

	public override void CheckNextState()
	{
		_parent.aiControl.IdleStateThinking();
	}
}

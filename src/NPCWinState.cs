public class NPCWinState : BasicState {

	NpcControl _parent;

	public NPCWinState(NpcControl fighter)
	{
		_stateID = StateID.WinStateID;

		_parent = fighter;
	}

	public override void EnterState()
	{
		// drop the goal and any delayed change so the win pose stays
		_parent.aiControl.ForceStopTask();

		_parent.animator.Play(AnimationIndex.WIN);

		_parent.UpdateFacingEnemy();
	}
}

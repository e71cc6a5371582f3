/*
 * Holds a block until its remaining time runs out, then ends the AI task, which returns the
 * fighter to idle.
 */
using UnityEngine;

public class NPCBlockState : BasicState {

	NpcControl _parent;

    float blockTime;

	public NPCBlockState(NpcControl fighter)
	{
		_stateID = StateID.BlockStateID;

		_parent = fighter;
	}


    /// <summary>
    /// Only raises the remaining time, so overlapping requests keep the longest; EnterState does
    /// not reset it.
    /// </summary>
    public void SetBlockTime( float time)
    {
        if( blockTime < time)
        {
            blockTime = time;
        }
    }

    public override void ReloadState(ReloadStateParam reloadData = null)
    {
        // Each reload turns the fighter toward the enemy and then lets the AI react.
        _parent.ForceFacingEnemy();

        // ai action
        _parent.aiControl.BlockStateThinking();
    }

    public override void EnterState()
	{

		// play sound
		_parent.audioHandle.PlaySound(SoundIndex.JUMP);

		_parent.animator.Play(AnimationIndex.BLOCK);

	}

    public override void ExcuseState()
    {
        blockTime -= Time.deltaTime;
    }
    public override void CheckNextState()
	{
        if( blockTime <0)
        {
            _parent.aiControl.EndCurrentTask();
        }
    }
	public override void ExitState()
	{

	}
}

/*
 * Player guard state: it plays the block animation on entry, turns toward the opponent whenever a
 * hit reloads it, and drops to idle once block is released.
 */
using UnityEngine;

public class PlayerBlockState : BasicState
{
    PlayerControl _parent;
    public PlayerBlockState(PlayerControl fighter)
    {
        _stateID = StateID.BlockStateID;
        _parent = fighter;
    }
    public override void ReloadState(ReloadStateParam reloadData = null)
    {
        _parent.ForceFacingEnemy();
    }
    public override void EnterState()
    {
        _parent.audioHandle.PlaySound(SoundIndex.JUMP);
        _parent.animator.Play(AnimationIndex.BLOCK);
    }
    public override void CheckNextState()
    {
        if (!_parent.inputCtr.blockHold)
        {
            _parent.ChangeState(_parent.idleState);
        }
    }
    public override void ExitState()
    {
    }
}

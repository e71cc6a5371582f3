/*
 * Move plays the move animation on entry. Each frame it moves the fighter by the input axes,
 * scaled axis by axis by the current power's moveSpd and by the frame time, and then reuses the
 * idle state's key checks.
 */
using UnityEngine;

public class PlayerMoveState : BasicState
{
    PlayerControl _parent;
    public PlayerMoveState(PlayerControl fighter)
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
        Vector2 velocity = new Vector2(_parent.inputCtr.moveX * spd.x, _parent.inputCtr.moveY * spd.y);
        _parent.moveHandler.move(velocity * Time.deltaTime);
        _parent.UpdateFacingEnemy();
    }
    public override void CheckNextState()
    {
        PlayerIdleState.NextFromKeys(_parent, this);
    }
}

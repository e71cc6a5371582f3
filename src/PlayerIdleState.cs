/// <summary>
/// Idle plays the idle animation on entry, keeps the fighter facing its opponent each frame, and
/// leaves the choice of the next state to NextFromKeys, which the move state also calls. The keys
/// are tried in a fixed priority: block, charge, attack, ki blast, dash, movement, and finally no
/// key. The ki blast and the dash go ahead only when their state's CanEnterState allows it.
/// Otherwise the lower keys are tried, so ki held without enough KI while a direction is held still
/// moves the fighter.
/// </summary>
public class PlayerIdleState : BasicState
{
    PlayerControl _parent;
    public PlayerIdleState(PlayerControl fighter)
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
        NextFromKeys(_parent, this);
    }

    /// <summary>
    /// The moves a free fighter (idle or moving) starts from the keys; current is left alone when
    /// no key asks for a change.
    /// </summary>
    public static void NextFromKeys(PlayerControl parent, BasicState current)
    {
        InputManager input = parent.inputCtr;
        if (input.blockHold)
        {
            parent.ChangeState(parent.blockState);
        }
        else if (input.charge)
        {
            parent.ChangeState(parent.chargeEnergyState);
        }
        else if (input.attack)
        {
            // Every attack string starts at the first combo step.
            parent.ChangeState(parent.atkComboState[0]);
        }
        else if (input.ki && parent.normalMoveState.CanEnterState())
        {
            parent.ChangeState(parent.normalMoveState);
        }
        else if (input.teleport && parent.dashState.CanEnterState())
        {
            parent.ChangeState(parent.dashState);
        }
        else if (input.moveX != 0 || input.moveY != 0)
        {
            // Without this check a moving fighter would be sent to ChangeState(moveState) on every
            // frame it holds a direction.
            if (current != parent.moveState)
            {
                parent.ChangeState(parent.moveState);
            }
        }
        else if (current != parent.idleState)
        {
            parent.ChangeState(parent.idleState);
        }
    }
}

using UnityEngine;

/// <summary>
/// Teleport behind or around the opponent, then a dash attack; can chain while KI lasts.
/// </summary>
public class PlayerDashState : BasicState
{
    PlayerControl _parent;
    DashStateData stateData;
    float _runStateTime;
    bool isAtk;
    public PlayerDashState(PlayerControl fighter)
    {
        _stateID = StateID.DashStateID;
        _parent = fighter;
    }
    public override void LoadData()
    {
        stateData = _parent.currentPowerData.dashStateData;
    }
    public override void EnterState()
    {
        _parent.animator.Play(AnimationIndex.DASH);
        _runStateTime = 0;
        isAtk = false;
        _parent.audioHandle.PlaySound(SoundIndex.TELEPORT);
        // KI is spent on entry; CanEnterState is expected to have checked the cost.
        _parent.KI -= stateData.kiCost;
    }

    public override void ExcuseState()
    {
        if (!isAtk && _runStateTime > stateData.waitTime)
        {
            Vector3 hitContact = _parent._oppenent._trans.position;
            Vector2 dashVelocity = _parent.moveHandler.CalDashPosition(hitContact);
            // Final spot is the opponent's position plus the offset from CalDashPosition.
            hitContact.x += dashVelocity.x;
            hitContact.y += dashVelocity.y;
            _parent._trans.position = hitContact;
            _parent.UpdateFacingEnemy();
            // The larger offset axis picks the animation; a positive X or Y offset plays BACK or
            // DOWN.
            if (Mathf.Abs(dashVelocity.x) > Mathf.Abs(dashVelocity.y))
            {
                if (dashVelocity.x > 0)
                {
                    _parent.animator.Play(AnimationIndex.DASH_ATK_BACK);
                }
                else
                {
                    _parent.animator.Play(AnimationIndex.DASH_ATK_FORWARD);
                }
            }
            else
            {
                if (dashVelocity.y > 0)
                {
                    _parent.animator.Play(AnimationIndex.DASH_ATK_DOWN);
                }
                else
                {
                    _parent.animator.Play(AnimationIndex.DASH_ATK_UP);
                }
            }
            isAtk = true;
        }
        _runStateTime += Time.deltaTime;
    }
    public override void CheckNextState()
    {
        if (_runStateTime > stateData.endTime)
        {
            _parent.ChangeState(_parent.idleState);
        }
        else if (_runStateTime > stateData.changeTime && _parent.inputCtr.teleport && CanEnterState())
        {
            _parent.animator.Play(AnimationIndex.DASH);
            _runStateTime = 0;
            isAtk = false;
            _parent.audioHandle.PlaySound(SoundIndex.TELEPORT);
            _parent.KI -= stateData.kiCost;
        }
    }
    public override bool CanEnterState()
    {
        if (_parent._oppenent.canBeDashAtk && _parent.KI >= stateData.kiCost)
        {
            return true;
        }
        return false;
    }
}

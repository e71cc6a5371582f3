/*
 * Player teleport attack. Entry costs kiCost KI. After waitTime it jumps once to the opponent's
 * position plus an offset from the move controller, faces the opponent, and picks one of four
 * dash-attack animations by the offset's larger axis. After changeTime, teleport input can restart
 * the dash for another kiCost; after endTime it returns to idle.
 */
using UnityEngine;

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
        _parent.KI -= stateData.kiCost;
    }

    public override void ExcuseState()
    {
        if (!isAtk && _runStateTime > stateData.waitTime)
        {
            Vector3 dashTarget = _parent._oppenent._trans.position;
            Vector2 dashOffset = _parent.moveHandler.CalDashPosition(dashTarget);
            dashTarget.x += dashOffset.x;
            dashTarget.y += dashOffset.y;
            _parent._trans.position = dashTarget;
            _parent.UpdateFacingEnemy();
            // For example, with an offset of (-80, 20), |x| is larger and x is negative, so
            // DASH_ATK_FORWARD plays.
            if (Mathf.Abs(dashOffset.x) > Mathf.Abs(dashOffset.y))
            {
                if (dashOffset.x > 0)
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
                if (dashOffset.y > 0)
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
            // Restarted here rather than through ChangeState, so ExitState and EnterState are not
            // called; their setup is repeated by hand.
            _parent.animator.Play(AnimationIndex.DASH);
            _runStateTime = 0;
            isAtk = false;
            _parent.audioHandle.PlaySound(SoundIndex.TELEPORT);
            _parent.KI -= stateData.kiCost;
        }
    }
    public override bool CanEnterState()
    {
        // Needs both an opponent who allows dash attacks and enough KI. For example, kiCost 30
        // with KI 29 fails.
        if (_parent._oppenent.canBeDashAtk && _parent.KI >= stateData.kiCost)
        {
            return true;
        }
        return false;
    }
}

using UnityEngine;

/// <summary>
/// Knocked back away from the opponent by hitData (pushForce slowed by friction for moveTime),
/// stunned until stunTime. A new hit restarts it.
/// </summary>
public class PlayerHitNormalState : BasicState
{
    PlayerControl _parent;
    public HitData hitData;
    protected string animationName = AnimationIndex.HIT_NORMAL;
    float _runStateTime;
    float _pushSpeed;
    Vector2 _pushDirection = Vector2.zero;
    public PlayerHitNormalState(PlayerControl fighter)
    {
        _stateID = StateID.HitNormalStateID;
        _parent = fighter;
    }
    public override void EnterState()
    {
        StartHit();
    }
    public override void ReloadState(ReloadStateParam reloadData = null)
    {
        // A hit that kills has already put the fighter in its dead state.
        if (!_parent.isDead)
        {
            StartHit();
        }
    }
    void StartHit()
    {
        _runStateTime = 0;
        _pushSpeed = hitData.pushForce;
        _pushDirection = -_parent.GetOpDirection();
        _parent.animator.Play(animationName);
        _parent.UpdateFacingEnemy();
    }
    public override void ExcuseState()
    {
        if (_runStateTime < hitData.moveTime)
        {
            _parent.moveHandler.move(_pushDirection * _pushSpeed * Time.deltaTime);
            _pushSpeed = Mathf.Max(0f, _pushSpeed - hitData.friction * Time.deltaTime);
        }
        _runStateTime += Time.deltaTime;
    }
    public override void CheckNextState()
    {
        if (_runStateTime > hitData.stunTime)
        {
            _parent.ChangeState(_parent.idleState);
        }
    }
}

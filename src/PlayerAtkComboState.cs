/*
 * One step of the player's attack chain; one instance exists per combo index. On entry it plays
 * that index's animation, faces the opponent and lunges along the attack direction at a speed that
 * decays to zero. A hit or block reported through ReloadState ends the lunge. After changeTime,
 * attack input chains into the next index, and from index 3 block, charge or the normal move are
 * offered instead. After endTime it returns to move or idle. Landing a hit refunds KI on exit.
 */
using UnityEngine;

public class PlayerAtkComboState : BasicState
{
    int _comboIndex;
    PlayerControl _parent;
    float _runStateTime;
    AtkStateData stateData;
    float _atkSpeed;
    Vector2 _atkDirection = Vector2.zero;
    bool _isHitOP, _isHitBlock;
    public PlayerAtkComboState(PlayerControl fighter, int comboIndex)
    {
        _stateID = StateID.AtkComboStateID;
        _parent = fighter;
        _comboIndex = comboIndex;
    }
    public override void LoadData()
    {
        // Reads this index's entry from the current power data; it must run before EnterState uses
        // stateData.
        stateData = _parent.currentPowerData.atkData[_comboIndex];
    }
    public override void EnterState()
    {
        _runStateTime = 0;
        _atkSpeed = stateData.spdMax;
        _atkDirection = _parent.GetAtkDirection();
        _isHitOP = false;
        _isHitBlock = false;
        // Only indexes 0 to 3 have an animation here; any other index keeps the current clip.
        if (_comboIndex == 0)
        {
            _parent.animator.Play(AnimationIndex.ATK_COMBO_0);
        }
        else if (_comboIndex == 1)
        {
            _parent.animator.Play(AnimationIndex.ATK_COMBO_1);
        }
        else if (_comboIndex == 2)
        {
            _parent.animator.Play(AnimationIndex.ATK_COMBO_2);
        }
        else if (_comboIndex == 3)
        {
            _parent.animator.Play(AnimationIndex.ATK_COMBO_3);
        }
        _parent.UpdateFacingEnemy();
        _parent.ghostEffect.RunGhostFx(_parent.currentPowerData.ghostColor);
        _parent.audioHandle.PlaySound(stateData.atkSound);
    }
    public override void ReloadState(ReloadStateParam reloadData)
    {
        // Expects an AtkReloadParam, whose flags record whether the attack met the opponent or a
        // block.
        AtkReloadParam data = reloadData as AtkReloadParam;
        _isHitOP = data.isHitOP;
        _isHitBlock = data.isHitBlock;
    }
    public override void ExcuseState()
    {
        // The lunge runs only until moveTime and stops for good once a hit or block is reported.
        if (!_isHitOP && !_isHitBlock && _runStateTime < stateData.moveTime)
        {
            // For example, spdMax 600 and friction 1200 give a speed of 300 after 0.25 s and 0 at
            // 0.5 s.
            Vector2 velocity = _atkDirection * _atkSpeed * Time.deltaTime;
            _parent.moveHandler.moveATK(velocity);
            if (_atkSpeed > 0)
            {
                // Speed drops linearly by friction per second, down to zero.
                _atkSpeed = Mathf.Max(0f, _atkSpeed - stateData.friction * Time.deltaTime);
            }
            else
            {
                _atkSpeed = 0;
            }
        }
        else
        {
            _parent.ghostEffect.StopGhostFx();
        }
        _runStateTime += Time.deltaTime;
    }
    public override void CheckNextState()
    {
        if (_runStateTime > stateData.endTime)
        {
            if (_parent.inputCtr.moveX != 0 || _parent.inputCtr.moveY != 0)
            {
                _parent.ChangeState(_parent.moveState);
            }
            else
            {
                _parent.ChangeState(_parent.idleState);
            }
        }
        else if (_runStateTime > stateData.changeTime)
        {
            // Below index 3, the only option is chaining the next attack; without attack input the
            // state runs on to endTime.
            if (_comboIndex < 3)
            {
                if (_parent.inputCtr.attack)
                {
                    _parent.ChangeState(_parent.atkComboState[_comboIndex + 1]);
                }
            }
            else
            {
                if (_parent.inputCtr.blockHold)
                {
                    _parent.ChangeState(_parent.blockState);
                }
                else if (_parent.inputCtr.charge)
                {
                    _parent.ChangeState(_parent.chargeEnergyState);
                }
                else if (_parent.inputCtr.ki && _parent.normalMoveState.CanEnterState())
                {
                    _parent.ChangeState(_parent.normalMoveState);
                }
            }
        }
    }
    public override void ExitState()
    {
        //KI recovery
        if (_isHitOP && _parent.KI < _parent.currentPowerData.maxKI)
        {
            // Only a landed hit refunds KI, and only while KI is below the level's max.
            _parent.RecoveryKI();
        }
        _parent.ghostEffect.StopGhostFx();
    }
}

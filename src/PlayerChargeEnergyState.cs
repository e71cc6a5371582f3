/*
 * Player KI charging, which also triggers power-ups. Entering with full KI either idles at the top
 * level or spends 50 KI to power up and play the transformation. Otherwise a charge animation
 * starts after a wait. ExcuseState counts waitTime down, then switches on the charge aura and
 * fills KI at recoverySpd per second until it is full. Block, ki and attack inputs branch into
 * counter, ultimate and super moves.
 */
using UnityEngine;

public class PlayerChargeEnergyState : BasicState
{
    PlayerControl _parent;
    bool isActiveCharge;
    float waitTime;
    bool isMaxKi;
    public PlayerChargeEnergyState(PlayerControl fighter)
    {
        _stateID = StateID.ChargeEnergyStateID;
        _parent = fighter;
    }
    public override void EnterState()
    {
        isMaxKi = false;
        if (_parent.KI >= _parent.currentPowerData.maxKI)
        {
            if (_parent.isMaxPowerLevel)
            {
                isMaxKi = true;
                _parent.animator.Play(AnimationIndex.IDLE);
                // Nothing to wait for: letting go of charge goes back to idle.
                waitTime = -1f;
            }
            else
            {
                // PowerUpLevel runs after the cost is paid, so the aura colour and transform time
                // come from the new level's data.
                _parent.KI -= 50;
                _parent.PowerUpLevel();
                _parent.effectSpam.ShowAuraTranform(true, _parent.currentPowerData.kiColor);
                _parent.animator.Play(AnimationIndex.TRANSFORM);
                _parent.audioHandle.PlaySound(SoundIndex.TRANSFORM);
                _parent.effectSpam.ActiveSuperAuraFX();
                waitTime = _parent.currentPowerData.chargeEnergyData.tranformTime;
                isActiveCharge = false;
            }
        }
        else
        {
            _parent.animator.Play(AnimationIndex.CHARGE);
            waitTime = _parent.currentPowerData.chargeEnergyData.waitTime;
            isActiveCharge = false;
        }
    }

    public override void ExcuseState()
    {
        if (!isMaxKi)
        {
            if (!isActiveCharge)
            {
                // When the wait (charge delay or transform time) runs out, the transform aura
                // gives way to the charge aura. isActiveCharge makes this happen once.
                if (waitTime < 0f)
                {
                    isActiveCharge = true;
                    SingletonMono<CameraFxHandle>.I.ShakeNormal();
                    _parent.animator.Play(AnimationIndex.CHARGE);
                    _parent.effectSpam.ShowAuraTranform(false, Color.white);
                    _parent.effectSpam.ShowAura(true, _parent.moveHandler.isGrounded, _parent.currentPowerData.kiColor);
                }
                waitTime -= Time.deltaTime;
            }
            else
            {
                if (_parent.KI < _parent.currentPowerData.maxKI)
                {
                    // KI fills by recoverySpd per second. For example, 40 at 0.02 s per frame adds
                    // 0.8, and the last step can pass maxKI.
                    _parent.KI += (Time.deltaTime * _parent.currentPowerData.chargeEnergyData.recoverySpd);
                }
                else
                {
                    isMaxKi = true;
                    _parent.effectSpam.ShowAura(false, true, Color.white);
                    _parent.animator.Play(AnimationIndex.IDLE);
                }
            }
        }
        _parent.UpdateFacingEnemy();
    }
    public override void CheckNextState()
    {
        if (_parent.inputCtr.blockPress)
        {
            _parent.ChangeState(_parent.counterState);
        }
        else if (_parent.inputCtr.ki)
        {
            if (_parent.ultimateMoveState.CanEnterState())
            {
                _parent.ChangeState(_parent.ultimateMoveState);
            }
        }
        else if (_parent.inputCtr.attack)
        {
            _parent.ChangeState(_parent.superMoveState);
        }
        else if (!_parent.inputCtr.charge && waitTime < 0f)
        {
            // Letting go returns to idle only after waitTime has run out, so a transformation
            // can't be cut short by releasing charge.
            _parent.ChangeState(_parent.idleState);
        }
    }
    public override void ExitState()
    {
        _parent.effectSpam.ShowAuraTranform(false, Color.white);
        _parent.effectSpam.ShowAura(false, true, Color.white);
    }
}

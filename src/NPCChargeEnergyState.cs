/*
 * Charges KI and, when KI is already full below the top power level, transforms first. EnterState
 * takes one of three paths, ExcuseState counts down a wait time and then raises KI while the aura
 * shows, and CheckNextState hands every frame to ChargeEnergyStateThinking, which ends the task
 * once isMaxKi is set.
 */
using UnityEngine;

public class NPCChargeEnergyState : BasicState {

	NpcControl _parent;

    bool isActiveCharge;

    float waitTime;

    bool isMaxKi;

	public NPCChargeEnergyState(NpcControl fighter) {
		_stateID = StateID.ChargeEnergyStateID;


		_parent = fighter;
	}

	public override void EnterState()
	{

        isMaxKi = false;
        // ready charge
        if ( _parent.KI >= _parent.currentPowerData.maxKI)
        {
            if( _parent.isMaxPowerLevel)
            {
                isMaxKi = true;
                _parent.animator.Play(AnimationIndex.IDLE);

            }else
            {
                // transform
                _parent.KI -= 50;
                _parent.PowerUpLevel();
                _parent.effectSpam.ShowAuraTranform(true, _parent.currentPowerData.kiColor);
                _parent.animator.Play(AnimationIndex.TRANSFORM);
                // play transform sound
                _parent.audioHandle.PlaySound(SoundIndex.TRANSFORM);
                _parent.effectSpam.ActiveSuperAuraFX();
                waitTime = _parent.currentPowerData.chargeEnergyData.tranformTime;
                isActiveCharge = false;
            }

        }else
        {
            _parent.animator.Play(AnimationIndex.CHARGE);
            waitTime = _parent.currentPowerData.chargeEnergyData.waitTime;
            isActiveCharge = false;
        }
	}


	public override void ExcuseState()
	{
        if( !isMaxKi)
        {
            // charging
            if (!isActiveCharge)
            {
                // The wait is checked before it is decremented, so charging starts on the first
                // frame after it goes negative.
                if (waitTime < 0)
                {
                    isActiveCharge = true;
                    SingletonMono<CameraFxHandle>.I.ShakeNormal();
                    _parent.animator.Play(AnimationIndex.CHARGE);
                    // run fx
                    _parent.effectSpam.ShowAuraTranform(false, Color.white);
                    _parent.effectSpam.ShowAura(true, _parent.moveHandler.isGrounded, _parent.currentPowerData.kiColor);

                }
                waitTime -= Time.deltaTime;
            }
            else if (_parent.KI < _parent.currentPowerData.maxKI)
            {

                // Gain is recoverySpd per second and is not clamped, so the last frame can step
                // past maxKI before isMaxKi is set.
                _parent.KI += Time.deltaTime * _parent.currentPowerData.chargeEnergyData.recoverySpd;

            }
            else// full - > try execute combo
            {
                isMaxKi = true;
                _parent.effectSpam.ShowAura(false,true,Color.white);
                _parent.animator.Play(AnimationIndex.IDLE);
            }
        }
        // not change face
        _parent.UpdateFacingEnemy();

	}

    public override void CheckNextState()
    {
        _parent.aiControl.ChargeEnergyStateThinking(isMaxKi);
    }

	public override void ExitState()
	{

			_parent.effectSpam.ShowAuraTranform(false, Color.white);
			_parent.effectSpam.ShowAura(false,true, Color.white);

		
	}
}

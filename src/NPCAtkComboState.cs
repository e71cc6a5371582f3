/*
 * Plays one hit of the NPC's four-hit combo, selected by comboIndex. LoadData must run before
 * EnterState to pick the hit's data from the current power level; EnterState resets the hit and
 * starts its animation, and ExcuseState lunges along the attack direction until a hit, a block or
 * moveTime stops it. The hit result arrives through ReloadState, the AI is asked once what follows
 * after changeTime, and after endTime the fighter falls back to idle.
 */
using UnityEngine;

public class NPCAtkComboState : BasicState {

	int _comboIndex;

	NpcControl _parent;

	Vector2 _atkDirection = Vector2.zero;

	float _runStateTime;

    AtkStateData stateData ;

    float _atkSpeed;

    // done state

    bool _isHitOP;

    bool _isHitBlock;

    bool isAiThinking;

    public NPCAtkComboState(NpcControl fighter, int comboIndex)
	{
		_stateID = StateID.AtkComboStateID;

		_parent = fighter;

		_comboIndex = comboIndex;

	}

    public override void LoadData()
    {
        stateData = _parent.currentPowerData.atkData[_comboIndex];
    }

    public override void EnterState()
	{
        isAiThinking = false;

		_runStateTime = 0;

        _atkSpeed = stateData.spdMax;

		_atkDirection = _parent.GetAtkDirection();

		_isHitOP = false;

		_isHitBlock = false;

		switch (_comboIndex) {
		case 0:
			{
				_parent.animator.Play (AnimationIndex.ATK_COMBO_0);
				break;
			}
		case 1:
			{
    				_parent.animator.Play (AnimationIndex.ATK_COMBO_1);
				break;
			}
		case 2:
			{
    				_parent.animator.Play (AnimationIndex.ATK_COMBO_2);
				break;
			}
		case 3:
			{
				_parent.animator.Play (AnimationIndex.ATK_COMBO_3);
				break;
			}
		}

		_parent.UpdateFacingEnemy();

		// active ghost fx
		_parent.ghostEffect.RunGhostFx(_parent.currentPowerData.ghostColor);

        _parent.audioHandle.PlaySound(stateData.atkSound);
    }

    public override void ReloadState(ReloadStateParam reloadData = null)
    {
		// Expects an AtkReloadParam; any other type gives null and the reads below throw.
		AtkReloadParam _param = reloadData as AtkReloadParam;

		// process relosd data

		_isHitOP = _param.isHitOP;

		_isHitBlock = _param.isHitBlock;
    }

    public override void ExcuseState()
	{

		if (!_isHitOP && !_isHitBlock && _runStateTime < stateData.moveTime) {

            Vector2 _velocity = _atkDirection * _atkSpeed * Time.deltaTime;

            _parent.moveHandler.moveATK(_velocity);

            // friction

            if (_atkSpeed > 0)
            {
                // Speed drops by friction per second and is clamped at zero, e.g. spdMax 600 with
                // friction 2000 leaves 400 after 0.1 s.
                _atkSpeed = Mathf.Max(0f, _atkSpeed - stateData.friction * Time.deltaTime);
            }
            else
            {
                _atkSpeed = 0;
            }
        }
        else
        {
    
			// stop ghost fx
			_parent.ghostEffect.StopGhostFx();
		}

        // counter time

		_runStateTime += Time.deltaTime;
    }


    public override void CheckNextState()
	{
        if (_runStateTime > stateData.endTime )
        {
            _parent.ChangeState(_parent.idleState);
        }
		else if (_runStateTime > stateData.changeTime && isAiThinking == false) {
            // The flag limits the AI call to one per entry, although this check runs every frame.
            isAiThinking = true;
			_parent.aiControl.AtkComboThinking(_comboIndex,_isHitOP,_isHitBlock);
		}
		
    }

	public override void ExitState()
	{
		// recovery ki
		if( _isHitOP && _parent.KI < _parent.currentPowerData.maxKI)
		{
			// KI is regained only when the hit landed and is below the current maximum.
			_parent.RecoveryKI();
		}

		// stop ghost fx
		_parent.ghostEffect.StopGhostFx();
	}
}

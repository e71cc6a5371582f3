/*
 * A counter stance: on entry the fighter is marked as able to counter and lunges forward while
 * waiting. ReloadState switches it to the active counter, which restarts the timer and spawns the
 * configured projectiles and effects as their creation times pass. An active counter hands control
 * to CounterThinging after counterTime, while a stance that never triggers ends the task after
 * endTime. LoadData must run before EnterState to load the data and register the prefabs.
 */
using UnityEngine;

public class NPCCounterState : BasicState {
	NpcControl _parent;

	float _runStateTime;


	float _counterSpeed;

    bool counterActive;

	CounterStateData stateData;

	int spawnProjectileIndex;
	int spawnFXIndex;

	Vector2 _counterDirection = Vector2.zero;

	public NPCCounterState(NpcControl fighter)
	{
		_stateID = StateID.CounterStateID;

		_parent = fighter;
	}

	public override void EnterState()
	{
		// enb
		_parent.canCounterAtk = true;

		_parent.animator.Play(AnimationIndex.COUNTER_PREPARE);

		// ghost fx

		_parent.ghostEffect.RunGhostFx(_parent.currentPowerData.ghostColor);
		// sound

		_parent.audioHandle.PlaySound(SoundIndex.COUNTER);

		counterActive = false;

		_runStateTime = 0;

		spawnProjectileIndex = 0;
		spawnFXIndex = 0;

		_counterSpeed = stateData.spd;

		_counterDirection = _parent.GetAtkDirection();
	}

	public override void LoadData()
	{
		stateData = _parent.currentPowerData.counterStateData;

		// combine
		AddPrefabs();
	}

	public override void ReloadState(ReloadStateParam reloadData = null)
	{
        counterActive = true;

		_runStateTime = 0;
		// play couter
		// natural 
		_parent.animator.Play(AnimationIndex.COUNTER);
		// face 
		_parent.ForceFacingEnemy();

		// deactive ghost fx
		_parent.ghostEffect.StopGhostFx();

	}

	public override void ExcuseState()
	{
		if (counterActive) {
			int len = stateData.projectile.Length;

			for (int i = 0; i < len; i++) {
				// spawnProjectileIndex counts entries already spawned; an entry fires once its
				// timeCreate has passed while the count has not gone past its index, which fires
				// each entry once when the array is ordered by timeCreate.
				if (stateData.projectile [i].timeCreate < _runStateTime && spawnProjectileIndex <= i) {
					SpawnProjectile (i);
					spawnProjectileIndex++;
				}
			}

			len = stateData.particleFx.Length;

			for (int i = 0; i < len; i++) {
				if (stateData.particleFx [i].timeCreate < _runStateTime && spawnFXIndex <= i) {
					SpawnFX (i);
					spawnFXIndex++;
				}
			}

		}
        else if (_runStateTime < stateData.moveTime)
        {
            Vector2 _velocity = _counterDirection * _counterSpeed * Time.deltaTime;

			_parent.moveHandler.moveATK (_velocity);


				// Friction here is a multiplier applied once per frame, so the slowdown depends on
				// frame rate: 0.9 at 60 fps leaves under 0.2% of the speed after one second.
				_counterSpeed = _counterSpeed * stateData.friction;

        }
        else
		{
			_parent.ghostEffect.StopGhostFx();
		}


		_runStateTime += Time.deltaTime;
    }

    public override void CheckNextState()
	{
		if (counterActive) {
			// counter atk
			if (_runStateTime > stateData.counterTime) {
				_parent.aiControl.CounterThinging ();
			}
        }
		else
		{
			// end atk
			if (_runStateTime > stateData.endTime) {
				_parent.aiControl.EndCurrentTask ();
			}
		}
    }

	public override void ExitState()
	{
		// disable
		_parent.canCounterAtk = false;
		// stop ghost fx
		_parent.ghostEffect.StopGhostFx();
		
	}

	// combine

	void AddPrefabs()
	{
		int len = stateData.particleFx.Length;

		for (int i = 0; i < len; i++) {
			_parent.effectSpam.AddNewPrefab (stateData.particleFx [i].prefab, 1, 5);
		}

		len = stateData.projectile.Length;
		for (int i = 0; i < len; i++) {
			_parent.effectSpam.AddNewPrefab (stateData.projectile [i].prefab, 1, 5);
		}
	}

	void SpawnProjectile(int _index)
	{
		Transform _skill = _parent.effectSpam.SpawnPrefab (stateData.projectile [_index].prefab);

		_skill.position = _parent.CalculatorSpawnPosition (stateData.projectile [_index].offset);
		_skill.right = _parent.GetAtkDirection ();
		// Projectiles are started with the fighter as owner; SpawnFX leaves its effects unstarted.
		_skill.GetComponent<BaseSkill> ().StartSkill (_parent);
	}

	void SpawnFX(int _index)
	{
		Transform _fx = _parent.effectSpam.SpawnPrefab (stateData.particleFx [_index].prefab);

		_fx.position = _parent.CalculatorSpawnPosition (stateData.particleFx [_index].offset);
		_fx.right = _parent.GetAtkDirection ();
		// skill not active
	}
}

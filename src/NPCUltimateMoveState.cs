using UnityEngine;

/// <summary>
/// Beam: spends kiCost, charges with its effects for chargeEnergyTime, then fires the beam. In a
/// clash the NPC pushes its beam every pushDelay seconds; a lost clash ends the task at once,
/// otherwise it ends at endTime once no clash holds it.
/// </summary>
public class NPCUltimateMoveState : BasicState {

	NpcControl _parent;

	UltimateMoveData stateData;

	float _runStateTime;

	bool isFire;

	bool isClash;

	bool isLose;

	int spawnPrepareIndex;

	int spawnAuraIndex;

	BaseSkill beam;

	// the AI row has no push rate: a steady push every 1.5 s, so a player who taps faster wins
	float pushDelay = 1.5f;

	float pushTime;

	public NPCUltimateMoveState(NpcControl fighter)
	{
		_stateID = StateID.UltimateMoveStateID;

		_parent = fighter;
	}

	public override void LoadData()
	{
		stateData = _parent.currentPowerData.ultimateMoveData;

		_parent.effectSpam.AddNewPrefab(stateData.projectile.prefab, 1, 2);

		for (int i = 0; i < stateData.prepareFx.Length; i++)
		{
			_parent.effectSpam.AddNewPrefab(stateData.prepareFx[i].prefab, 1, 5);
		}

		for (int i = 0; i < stateData.auraFx.Length; i++)
		{
			_parent.effectSpam.AddNewPrefab(stateData.auraFx[i].prefab, 1, 5);
		}
	}

	public override bool CanEnterState()
	{
		return _parent.KI >= stateData.kiCost;
	}

	public override void EnterState()
	{
		_parent.KI -= stateData.kiCost;

		_runStateTime = 0;

		isFire = isClash = isLose = false;

		spawnPrepareIndex = spawnAuraIndex = 0;

		beam = null;

		_parent.UpdateFacingEnemy();

		_parent.animator.Play(AnimationIndex.ULTIMATE_PREPARE);

		_parent.audioHandle.PlaySound(SoundIndex.KI_BEAM_CHARGE);

		_parent._oppenent.AlertUltimateMove();
	}

	public override void ReloadState(ReloadStateParam reloadData = null)
	{
		SuperSkillReloadParam param = reloadData as SuperSkillReloadParam;

		if (param.isCanChangeState)
		{
			isLose = true;
		}
		else if (param.isConvergent)
		{
			isClash = false;
		}
		else if (param.isHasLoop && !isClash)
		{
			isClash = true;

			pushTime = 0;
		}
	}

	public override void ExcuseState()
	{
		// effects spawn once each at their timeCreate, in list order
		for (int i = spawnPrepareIndex; i < stateData.prepareFx.Length && stateData.prepareFx[i].timeCreate < _runStateTime; i++)
		{
			SpawnFX(stateData.prepareFx[i]);
			spawnPrepareIndex++;
		}

		for (int i = spawnAuraIndex; i < stateData.auraFx.Length && stateData.auraFx[i].timeCreate < _runStateTime; i++)
		{
			SpawnFX(stateData.auraFx[i]);
			spawnAuraIndex++;
		}

		if (!isFire && _runStateTime > stateData.chargeEnergyTime)
		{
			isFire = true;

			_parent.animator.Play(AnimationIndex.ULTIMATE_MOVE);

			_parent.audioHandle.PlaySound(SoundIndex.KI_BEAM);

			Transform _skill = _parent.effectSpam.SpawnPrefab(stateData.projectile.prefab);
			_skill.position = _parent.CalculatorSpawnPosition(stateData.projectile.offset);
			_skill.right = _parent.GetSkillDirection();

			beam = _skill.GetComponent<BaseSkill>();
			beam.StartSkill(_parent);
		}

		if (isClash)
		{
			pushTime += Time.deltaTime;

			if (pushTime > pushDelay)
			{
				pushTime = 0;

				beam.OwnerPushSpeed(stateData.pushSpeed);
			}
		}

		_runStateTime += Time.deltaTime;
	}

	public override void CheckNextState()
	{
		if (isLose || (_runStateTime > stateData.endTime && !isClash))
		{
			_parent.aiControl.EndCurrentTask();
		}
	}

	public override void ExitState()
	{
		if (beam != null)
		{
			_parent.effectSpam.DespawnPrefab(beam.transform);
		}
	}

	void SpawnFX(ParticleEffect fx)
	{
		Transform _fx = _parent.effectSpam.SpawnPrefab(fx.prefab);
		_fx.position = _parent.CalculatorSpawnPosition(fx.offset);
		_fx.right = _parent.GetSkillDirection();
	}
}

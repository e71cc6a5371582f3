/*
 * LoadData must run before CanEnterState or EnterState, since both read stateData; CanEnterState
 * checks the ki and ResetMove takes it, so every repeat fire costs kiCost again.
 */
using UnityEngine;

/// <summary>
/// Ki blast: spends kiCost and fires the projectile and its particle at their timeCreate; at
/// endTime the AI may fire again (ResetMove) or end the task.
/// </summary>
public class NPCNormalMoveState : BasicState {

	NpcControl _parent;

	NormalMoveData stateData;

	float _runStateTime;

	bool isSpawnProjectile;

	bool isSpawnFX;

	public NPCNormalMoveState(NpcControl fighter)
	{
		_stateID = StateID.NormalMoveStateID;

		_parent = fighter;
	}

	public override void LoadData()
	{
		stateData = _parent.currentPowerData.normalMoveData;

		// Registers both prefabs with effectSpam, which the spawns below draw from.
		_parent.effectSpam.AddNewPrefab(stateData.projectile.prefab, 1, 10);
		_parent.effectSpam.AddNewPrefab(stateData.particleFx.prefab, 1, 10);
	}

	public override bool CanEnterState()
	{
		return _parent.KI >= stateData.kiCost;
	}

	public override void EnterState()
	{
		ResetMove();
	}

	// public for reset
	public void ResetMove()
	{
		_parent.KI -= stateData.kiCost;

		_runStateTime = 0;

		isSpawnProjectile = false;

		isSpawnFX = false;

		_parent.animator.Play(AnimationIndex.NORMAL_MOVE);

		_parent.UpdateFacingEnemy();
	}

	public override void ExcuseState()
	{
		// The flags limit each spawn to once per fire; the test is strictly after timeCreate, so a
		// timeCreate of 0 spawns on the second frame, once the time has advanced.
		if (!isSpawnFX && _runStateTime > stateData.particleFx.timeCreate)
		{
			Transform _fx = _parent.effectSpam.SpawnPrefab(stateData.particleFx.prefab);
			_fx.position = _parent.CalculatorSpawnPosition(stateData.particleFx.offset);
			_fx.right = _parent.GetSkillDirection();
			isSpawnFX = true;
		}

		if (!isSpawnProjectile && _runStateTime > stateData.projectile.timeCreate)
		{
			Transform _skill = _parent.effectSpam.SpawnPrefab(stateData.projectile.prefab);
			_skill.position = _parent.CalculatorSpawnPosition(stateData.projectile.offset);
			_skill.right = _parent.GetSkillDirection();
			_skill.GetComponent<BaseSkill>().StartSkill(_parent);
			_parent.audioHandle.PlaySound(SoundIndex.KI_BLAST);
			isSpawnProjectile = true;
		}

		// The time advances after the checks, so spawns and endTime are compared with the time up
		// to the last frame.
		_runStateTime += Time.deltaTime;
	}

	public override void CheckNextState()
	{
		// This holds every frame past endTime until the AI replaces the state or calls ResetMove,
		// which sets the time back to zero.
		if (_runStateTime > stateData.endTime)
		{
			_parent.aiControl.NormalMoveThinging();
		}
	}
}

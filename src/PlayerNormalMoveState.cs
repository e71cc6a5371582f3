/*
 * The ki blast state pays its cost on entry and starts its own clock. Each frame it spawns the
 * particle effect and then the projectile, each one once and from the effect pool, after the clock
 * passes its timeCreate. It returns to idle after endTime. CanEnterState reads stateData, so
 * LoadData has to have run for the current power first.
 */
using UnityEngine;

/// <summary>
/// Ki blast: spends kiCost, fires the projectile and its particle at their timeCreate.
/// </summary>
public class PlayerNormalMoveState : BasicState
{
    PlayerControl _parent;
    NormalMoveData stateData;
    float _runStateTime;
    bool isSpawnProjectile, isSpawnFX;
    public PlayerNormalMoveState(PlayerControl fighter)
    {
        _stateID = StateID.NormalMoveStateID;
        _parent = fighter;
    }
    public override void LoadData()
    {
        stateData = _parent.currentPowerData.normalMoveData;
        // Registers both prefabs with the pool that SpawnPrefab later draws from.
        _parent.effectSpam.AddNewPrefab(stateData.projectile.prefab, 1, 10);
        _parent.effectSpam.AddNewPrefab(stateData.particleFx.prefab, 1, 10);
    }
    public override bool CanEnterState()
    {
        return _parent.KI >= stateData.kiCost;
    }
    public override void EnterState()
    {
        _parent.KI -= stateData.kiCost;
        _runStateTime = 0;
        // Clearing the flags lets each entry spawn one effect and one projectile again.
        isSpawnProjectile = false;
        isSpawnFX = false;
        _parent.animator.Play(AnimationIndex.NORMAL_MOVE);
        _parent.UpdateFacingEnemy();
    }
    public override void ExcuseState()
    {
        if (!isSpawnFX && _runStateTime > stateData.particleFx.timeCreate)
        {
            Transform tran = _parent.effectSpam.SpawnPrefab(stateData.particleFx.prefab);
            tran.position = _parent.CalculatorSpawnPosition(stateData.particleFx.offset);
            // Pointing the transform's right axis toward the opponent aims the effect.
            tran.right = _parent.GetOpDirection();
            isSpawnFX = true;
        }
        if (!isSpawnProjectile && _runStateTime > stateData.projectile.timeCreate)
        {
            Transform tran = _parent.effectSpam.SpawnPrefab(stateData.projectile.prefab);
            tran.position = _parent.CalculatorSpawnPosition(stateData.projectile.offset);
            tran.right = _parent.GetOpDirection();
            tran.GetComponent<BaseSkill>().StartSkill(_parent);
            _parent.audioHandle.PlaySound(SoundIndex.KI_BLAST);
            isSpawnProjectile = true;
        }
        // The clock advances after the checks, so it reads 0 on the entry frame; because the tests
        // use >, a timeCreate of 0 spawns on the second frame.
        _runStateTime += Time.deltaTime;
    }
    public override void CheckNextState()
    {
        if (_runStateTime > stateData.endTime)
        {
            _parent.ChangeState(_parent.idleState);
        }
    }
}

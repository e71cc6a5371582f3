/*
 * Player counter stance. Entry arms canCounterAtk and slides along the attack direction. If
 * nothing lands, it ends after endTime in block (if held) or idle. ReloadState marks a successful
 * counter: the timer restarts, the counter animation plays, projectiles and particle effects spawn
 * once each as their timeCreate passes, and it goes to idle after counterTime. Exit always disarms
 * canCounterAtk.
 */
using UnityEngine;

public class PlayerCounterState : BasicState
{
    PlayerControl _parent;
    float _runStateTime;
    float _counterSpeed;
    Vector2 _counterDirection = Vector2.zero;
    bool counterActive;
    CounterStateData stateData;
    /// <summary>
    /// The number of projectiles spawned so far; entries must be ordered by timeCreate for this
    /// count to match.
    /// </summary>
    int spawnProjectileIndex;
    int spawnFXIndex;
    public PlayerCounterState(PlayerControl fighter)
    {
        _stateID = StateID.CounterStateID;
        _parent = fighter;
    }
    public override void EnterState()
    {
        _parent.canCounterAtk = true;
        _parent.animator.Play(AnimationIndex.COUNTER_PREPARE);
        _parent.ghostEffect.RunGhostFx(_parent.currentPowerData.ghostColor);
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
        AddPrefabs();
    }
    public override void ReloadState(ReloadStateParam reloadData = null)
    {
        counterActive = true;
        // Restarting the timer makes timeCreate and counterTime count from the successful counter,
        // not from entry.
        _runStateTime = 0;
        _parent.animator.Play(AnimationIndex.COUNTER);
        _parent.ghostEffect.StopGhostFx();
        _parent.ForceFacingEnemy();
    }
    public override void ExcuseState()
    {
        if (counterActive)
        {
            int length = stateData.projectile.Length;
            for (int i = 0; i < length; i++)
            {
                // With times 0.1 and 0.3, entry 0 spawns once the timer passes 0.1 and the index
                // becomes 1, which keeps entry 0 from spawning again; entry 1 follows after 0.3.
                // Several entries can spawn in one frame.
                if (stateData.projectile[i].timeCreate < _runStateTime && spawnProjectileIndex <= i)
                {
                    SpawnProjectile(i);
                    spawnProjectileIndex++;
                }
            }
            length = stateData.particleFx.Length;
            for (int i = 0; i < length; i++)
            {
                if (stateData.particleFx[i].timeCreate < _runStateTime && spawnFXIndex <= i)
                {
                    SpawnFX(i);
                    spawnFXIndex++;
                }
            }
        }
        else if (_runStateTime < stateData.moveTime)
        {
            Vector2 velocity = _counterDirection * _counterSpeed * Time.deltaTime;
            _parent.moveHandler.moveATK(velocity);
            // The decay is per frame, not per second: spd 500 with friction 0.9 gives 450, then
            // 405.
            _counterSpeed *= stateData.friction;
        }
        else
        {
            _parent.ghostEffect.StopGhostFx();
        }
        _runStateTime += Time.deltaTime;
    }
    public override void CheckNextState()
    {
        if (counterActive)
        {
            if (_runStateTime > stateData.counterTime)
            {
                _parent.ChangeState(_parent.idleState);
            }
        }
        else
        {
            if (_runStateTime > stateData.endTime)
            {
                 if (_parent.inputCtr.blockHold)
                {
                    _parent.ChangeState(_parent.blockState);
                }
                else
                {
                    _parent.ChangeState(_parent.idleState);
                }
            }
        }
    }
    public override void ExitState()
    {
        _parent.canCounterAtk = false;
        _parent.ghostEffect.StopGhostFx();
    }

    void AddPrefabs()
    {
        int length = stateData.particleFx.Length;
        for (int i = 0; i < length; i++)
        {
            // Registered with effectSpam during LoadData, ahead of the SpawnPrefab calls below.
            _parent.effectSpam.AddNewPrefab(stateData.particleFx[i].prefab, 1, 5);
        }

        length = stateData.projectile.Length;
        for (int i = 0; i < length; i++)
        {
            _parent.effectSpam.AddNewPrefab(stateData.projectile[i].prefab, 1, 5);
        }
    }

    void SpawnProjectile(int _index)
    {
        Transform tran = _parent.effectSpam.SpawnPrefab(stateData.projectile[_index].prefab);
        tran.position = _parent.CalculatorSpawnPosition(stateData.projectile[_index].offset);
        // Projectiles point along the attack direction and receive the player through StartSkill.
        tran.right = _parent.GetAtkDirection();
        tran.GetComponent<BaseSkill>().StartSkill(_parent);
    }

    void SpawnFX(int _index)
    {
        Transform tran = _parent.effectSpam.SpawnPrefab(stateData.particleFx[_index].prefab);
        tran.position = _parent.CalculatorSpawnPosition(stateData.particleFx[_index].offset);
        tran.right = _parent.GetAtkDirection();
    }
}

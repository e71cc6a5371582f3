/*
 * On entry the state pays the ki cost and warns the opponent through AlertUltimateMove. Each frame
 * it spawns the prepare and aura effects whose time has come, and it fires the beam once after
 * chargeEnergyTime. From then on, the beam's ReloadState reports set isLose or isClash and toggle
 * the shared push button. CheckNextState reads those flags, and ExitState returns the beam to the
 * pool.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Beam: spends kiCost, charges with its effects for chargeEnergyTime, then fires the beam. The
/// beam reports through ReloadState: a clash holds the state and shows pushBtn (each tap pushes
/// the beam); a lost clash ends it at once; otherwise it ends at endTime once no clash holds it.
/// </summary>
public class PlayerUltimateMoveState : BasicState
{
    PlayerControl _parent;
    UltimateMoveData stateData;
    float _runStateTime;
    bool isFire, isClash, isLose;
    int spawnPrepareIndex, spawnAuraIndex;
    BaseSkill beam;
    public PlayerUltimateMoveState(PlayerControl fighter)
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
        // Reports are tested in order, so a lost beam outranks a finished one. A clash is taken up
        // only while none is active.
        if (param.isCanChangeState)
        {
            isLose = true;
        }
        else if (param.isConvergent)
        {
            isClash = false;
            ShowPushButton(false);
        }
        else if (param.isHasLoop && !isClash)
        {
            isClash = true;
            ShowPushButton(true);
        }
    }
    void ShowPushButton(bool isShow)
    {
        Button pushBtn = SingletonMono<InGameGUI>.I.pushBtn.GetComponent<Button>();
        // Removing the listener first keeps OnPush subscribed at most once, whether the button is
        // being shown or hidden.
        pushBtn.onClick.RemoveListener(OnPush);
        if (isShow)
        {
            pushBtn.onClick.AddListener(OnPush);
        }
        pushBtn.gameObject.SetActive(isShow);
    }
    void OnPush()
    {
        // beam is set when the beam fires, and the button is shown only after a clash report.
        beam.OwnerPushSpeed(stateData.pushSpeed);
    }
    public override void ExcuseState()
    {
        // Effects spawn once each at their timeCreate, in list order.
        for (int i = spawnPrepareIndex; i < stateData.prepareFx.Length && stateData.prepareFx[i].timeCreate < _runStateTime; i++)
        {
            SpawnFX(stateData.prepareFx[i]);
            // The index carries over between frames, so each frame's scan resumes at the first
            // effect not yet spawned. Example: with times 0.1 and 0.5 and the clock at 0.3, only
            // the first effect spawns.
            spawnPrepareIndex++;
        }
        for (int i = spawnAuraIndex; i < stateData.auraFx.Length && stateData.auraFx[i].timeCreate < _runStateTime; i++)
        {
            SpawnFX(stateData.auraFx[i]);
            spawnAuraIndex++;
        }
        // The clock keeps running after the shot, so endTime is counted from entry.
        if (!isFire && _runStateTime > stateData.chargeEnergyTime)
        {
            isFire = true;
            _parent.animator.Play(AnimationIndex.ULTIMATE_MOVE);
            _parent.audioHandle.PlaySound(SoundIndex.KI_BEAM);
            Transform tran = _parent.effectSpam.SpawnPrefab(stateData.projectile.prefab);
            tran.position = _parent.CalculatorSpawnPosition(stateData.projectile.offset);
            tran.right = _parent.GetOpDirection();
            beam = tran.GetComponent<BaseSkill>();
            beam.StartSkill(_parent);
        }
        _runStateTime += Time.deltaTime;
    }
    public override void CheckNextState()
    {
        // A clash that outlasts endTime ends on the first frame after an isConvergent report.
        if (isLose || (_runStateTime > stateData.endTime && !isClash))
        {
            _parent.ChangeState(_parent.idleState);
        }
    }
    public override void ExitState()
    {
        // beam stays null when the state is left before firing.
        if (beam != null)
        {
            _parent.effectSpam.DespawnPrefab(beam.transform);
        }
        // Hiding the button also drops the OnPush listener, so a later tap cannot push a despawned
        // beam.
        ShowPushButton(false);
    }

    void SpawnFX(ParticleEffect fx)
    {
        Transform tran = _parent.effectSpam.SpawnPrefab(fx.prefab);
        tran.position = _parent.CalculatorSpawnPosition(fx.offset);
        tran.right = _parent.GetOpDirection();
    }
}

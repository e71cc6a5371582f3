/*
 * Drives the computer-controlled fighter. InitFighter wires scene objects and components, builds
 * one state object per action, and loads the current power level's stats and state data;
 * StartFight then enters idle. Each frame, Update runs the current state's work and its transition
 * check, then clears the AI alerts. Hits flow both ways through this class: hitOpponent settles
 * the attacker's own state and effects before passing the HitData to the opponent, and OnGetHit
 * routes incoming hits by type into blocking, countering or the hit states. PowerUpLevel raises
 * stats in place and reloads state data for the next level.
 */
using UnityEngine;

public class NpcControl : BaseCharacter
{
    /// <summary>
    /// Fetched from the same GameObject in InitFighter. It receives alerts through AlertAI and
    /// AlertUltimateMove, and its alert data is cleared every frame in Update.
    /// </summary>
    [HideInInspector] public AIControl aiControl;

    //======state=========================
    public NPCIdleState idleState;
    public NPCMoveState moveState;
    public NPCAtkComboState[] atkComboState;
    int currentAtkIndex;
    public NPCDashState dashState;
    public NPCBlockState blockState;
    public NPCCounterState counterState;
    public NPCChargeEnergyState chargeEnergyState;
    public NPCNormalMoveState normalMoveState;
    public NPCUltimateMoveState ultimateMoveState;
    public NPCSuperMoveState superMoveState;
    public NPCHitNormalState hitNormalState;
    public NPCHitHardState hitHardState;
    public NPCDeadState deadState;
    public NPCWinState winState;

    //============Initialization========================
    public override void InitFighter(CharacterInfo[] _lvPowerInfo)
    {
        // Checked by OnGetDame, so in training mode incoming hits still play their states but HP
        // never drops.
        trainingMode = SingletonMono<GameManager>.I.gameMode == GameMode.TRANING;
        levelPowerInfo = _lvPowerInfo;
        // The NPC uses the player-two HUD from InGameGUI.
        hub = SingletonMono<InGameGUI>.I.p2Hub;
        aiControl = GetComponent<AIControl>();
        aiControl.InitData();
        // MakeFighter must run before MakeFSM: MakeFSM ends by loading level data, which needs the
        // animator and effectSpam that MakeFighter fetches.
        MakeFighter();
        MakeFSM();
    }

    public override void StartFight()
    {
        // Requires InitFighter first, since ChangeState exits whatever currentState holds, and
        // MakeFSM sets that to a NullState.
        ChangeState(idleState);
    }
    void MakeFighter()
    {
        gameObject.name = "NPC_" + currentPowerData.fighterName;
        _trans = transform;
        // BODY is the visual root that the facing methods flip and rotate.
        bodyTrans = _trans.Find("BODY");
        //temp Tran
        GameObject tmpObj = new GameObject();
        tmpObj.transform.SetParent(bodyTrans);
        tmpObj.transform.localPosition = Vector3.zero;
        tmpObj.transform.localScale = Vector3.one;
        tmpTrans = tmpObj.transform;

        effectSpam = GetComponent<FighterEffectSpam>();
        effectSpam.Init();

        //audio
        audioHandle = GetComponent<AudioHandle>();
        audioHandle.InitAudio(currentPowerData.soundData);

        ghostEffect = GetComponentInChildren<GhostEffect>();
        animator = GetComponent<Animator>();
        moveHandler = GetComponent<FighterMoveController2D>();
    }
    void MakeFSM()
    {
        //=====init state========
        idleState = new NPCIdleState(this);
        moveState = new NPCMoveState(this);
        atkComboState = new NPCAtkComboState[6];
        for (int i = 0; i < GameConfig.MAX_ATK_COMBO; i++)
        {
            // Each combo state gets its index, which selects its own attack data.
            atkComboState[i] = new NPCAtkComboState(this, i);
        }
        dashState = new NPCDashState(this);
        blockState = new NPCBlockState(this);
        counterState = new NPCCounterState(this);
        chargeEnergyState = new NPCChargeEnergyState(this);
        normalMoveState = new NPCNormalMoveState(this);
        ultimateMoveState = new NPCUltimateMoveState(this);
        superMoveState = new NPCSuperMoveState(this);
        hitNormalState = new NPCHitNormalState(this);
        hitHardState = new NPCHitHardState(this);
        deadState = new NPCDeadState(this);
        winState = new NPCWinState(this);
        LoadLevelPower();
        // Set only after LoadLevelPower, so no real state is active while data loads, and the
        // first ChangeState has an object to exit.
        currentState = new NullState();
    }

    void LoadStateData()
    {
        //======load state Data===========
        idleState.LoadData();
        moveState.LoadData();
        for (int i = 0; i < GameConfig.MAX_ATK_COMBO; i++)
        {
            atkComboState[i].LoadData();
        }
        dashState.LoadData();
        superMoveState.LoadData();
        counterState.LoadData();
        normalMoveState.LoadData();
        ultimateMoveState.LoadData();
        // Each non-null hit effect prefab is registered with effectSpam here; hitOpponent later
        // spawns them by prefab.
        int length = currentPowerData.hitDataList.Length;
        for (int i = 0; i < length; i++)
        {
            if (currentPowerData.hitDataList[i].hitFx != null)
            {
                effectSpam.AddNewPrefab(currentPowerData.hitDataList[i].hitFx, 1, 10);
            }
        }
    }
    public void LoadLevelPower()
    {
        ChangeAnimationController(currentPowerData.animatorController);
        //ki
        maxKI = currentPowerData.maxKI;
        // KI starts at half capacity. For example, a maxKI of 200 gives 100.
        KI = maxKI / 2;
        //hp
        maxHP = currentPowerData.maxHP;
        HP = maxHP;
        //def
        def = currentPowerData.def;

        //load state data;
        LoadStateData();
    }
    public void PowerUpLevel()
    {
        // The level is raised first; currentPowerData and previousPowerData are only read after
        // the increment.
        currentPowerLevel++;
        if (currentPowerLevel < levelPowerInfo.Length)
        {
            //controller
            if (!previousPowerData.animatorController.Equals(currentPowerData.animatorController))
            {
                ChangeAnimationController(currentPowerData.animatorController);
            }
            //ki
            maxKI = currentPowerData.maxKI;
            KI += 0;
            //hp
            maxHP = currentPowerData.maxHP;
            // HP rises by the gap between the two max values, so damage already taken is kept. For
            // example, 400 of 1000 becomes 900 when the max goes to 1500.
            HP += maxHP - previousPowerData.maxHP;
            //def
            def = currentPowerData.def;
            //=======load states data======
            LoadStateData();

            //========load audio============
            audioHandle.LoadAudio(currentPowerData.soundData);
        }
        else
        {
            // Past the last level, the counter is clamped back to the final index and no stats
            // change.
            currentPowerLevel = levelPowerInfo.Length - 1;
        }
    }

    void ChangeAnimationController(string animatorController)
    {
        // Loads from a Resources folder: for example, "Fighter01" becomes "Animator/Fighter01".
        // The cast yields null if nothing is found there.
        string path = string.Format("Animator/{0}", animatorController);
        animator.runtimeAnimatorController = (RuntimeAnimatorController)Resources.Load(path);
    }

    void Update()
    {

        // The state's work runs before its transition check, so a state gets its final step in the
        // frame it leaves.
        currentState.ExcuseState();
        currentState.CheckNextState();
        // Alerts raised since the last Update are seen by this frame's state code and then
        // dropped.
        aiControl.ResetAlertData();
    }

    /// <summary>
    /// Flips BODY's x scale toward the opponent and sets isFacingRight. On the ground the body
    /// stays level; in the air it tilts along the line to the opponent. When facing left the
    /// reversed vector is used because the flip mirrors BODY's x axis. For example, with self at
    /// (0,0) and the opponent at (-3,4), the result is (0.6,-0.8).
    /// </summary>
    public void UpdateFacingEnemy()
    {
        Vector3 tempNormal;
        if (_oppenent._trans.position.x > _trans.position.x)
        {
            isFacingRight = true;
            bodyTrans.localScale = Vector3.one;
            if (moveHandler.isGrounded)
            {
                tempNormal = Vector3.right;
            }
            else
            {
                tempNormal = _oppenent._trans.position - _trans.position;
                tempNormal.Normalize();
            }
        }
        else
        {
            isFacingRight = false;
            bodyTrans.localScale = new Vector3(-1f, 1f, 1f);
            if (moveHandler.isGrounded)
            {
                tempNormal = Vector3.right;
            }
            else
            {
                tempNormal = _trans.position - _oppenent._trans.position;
                tempNormal.Normalize();
            }
        }
        //update rota
        bodyTrans.right = tempNormal;
    }
    /// <summary>
    /// Unlike UpdateFacingEnemy, this tilts toward the opponent even when grounded and leaves
    /// isFacingRight unchanged.
    /// </summary>
    public void ForceFacingEnemy()
    {
        Vector3 tempNormal;
        if (_oppenent._trans.position.x > _trans.position.x)
        {
            bodyTrans.localScale = Vector3.one;
            tempNormal = _oppenent._trans.position - _trans.position;
        }
        else
        {
            bodyTrans.localScale = new Vector3(-1f, 1f, 1f);
            tempNormal = _trans.position - _oppenent._trans.position;
        }
        tempNormal.Normalize();
        //update rota
        bodyTrans.right = tempNormal;
    }
    public void StopFacingEnemy()
    {
        // Removes the tilt but keeps the current x flip.
        bodyTrans.right = Vector3.right;
    }
    public void RecoveryKI()
    {
        // Adds a flat 5 per call; nothing here caps it at maxKI.
        KI += 5f;
    }
    public void ChangeState(BasicState nextState)
    {
        // Once dead, every state change request is ignored.
        if (_isDead)
        {
            return;
        }
        // The old state exits before the new one enters, so cleanup such as stopping effects runs
        // first.
        currentState.ExitState();
        currentState = nextState;
        currentState.EnterState();
    }
    public void SetAtkIndex(int index)
    {
        currentAtkIndex = index;
    }
    public Vector3 CalculatorSpawnPosition(Vector3 offset)
    {
        // The offset is in BODY space. For example, with BODY flipped left and untilted, (20,0)
        // lands 20 units left of the body.
        tmpTrans.localPosition = offset;
        return tmpTrans.position;
    }
    /// <summary>
    /// get atk direction for normal atk
    /// </summary>
    /// <returns></returns>
    public Vector3 GetAtkDirection()
    {
        // Grounded attacks go along the root's right axis, negated when facing left; airborne
        // attacks aim straight at the opponent.
        if (moveHandler.isGrounded)
        {
            if (isFacingRight)
            {
                return _trans.right;
            }
            else
            {
                return -_trans.right;
            }
        }
        else
        {
            return (_oppenent._trans.position - _trans.position).normalized;
        }
    }
    /// <summary>
    /// get skill direction
    /// </summary>
    /// <returns></returns>
    public Vector3 GetSkillDirection()
    {
        return (_oppenent._trans.position - _trans.position).normalized;
    }

    /// <summary>
    /// get direction for OP
    /// </summary>
    /// <returns></returns>
    public Vector3 GetOpDirection()
    {
        return (_oppenent._trans.position - _trans.position).normalized;
    }
    public override void hitOpponent(Vector3 position)
    {
        // A super move never lands on an opponent who is mid-combo: the method returns before any
        // effect and before OnGetHit.
        if (stateID == StateID.SuperMoveStateID && _oppenent.stateID == StateID.AtkComboStateID)
        {
            return;
        }
        // Looked up by currentHitDataIndex. Every branch below uses it, and it is handed to the
        // opponent at the end.
        HitData hitdData = GetHitData(currentHitDataIndex);
        // A counterable hit on a countering opponent does nothing on this side, because the
        // opponent's OnGetHit fires the counter back.
        if (_oppenent.canCounterAtk && _oppenent.stateID == StateID.CounterStateID && hitdData.canCounter)
        {
            //do nothing
        }
        else if (_oppenent.stateID == StateID.BlockStateID && !hitdData.canBreakBlock)
        {
            // A blocked hit reloads the current state with an AtkReloadParam. The block spark and
            // sound play only for combo attacks.
            AtkReloadParam reloadParam = new AtkReloadParam(false, true);
            currentState.ReloadState(reloadParam);
            if (stateID == StateID.AtkComboStateID)
            {
                effectSpam.SpawnBlockFX(position);
                audioHandle.PlaySound(SoundIndex.HIT_3);
            }
        }
        else
        {
            if (hitdData.hitFx != null)
            {
                Transform fxTrans = effectSpam.SpawnPrefab(hitdData.hitFx);
                // The effect is pushed 10 units past the contact point toward the opponent.
                fxTrans.position = position + GetOpDirection() * 10f;
            }
            audioHandle.PlaySound(hitdData.hitSound);

            //call op State
            if (stateID == StateID.AtkComboStateID)
            {
                AtkReloadParam reloadParam = new AtkReloadParam(true, false);
                currentState.ReloadState(reloadParam);
            }
        }
        // The super push always reloads its state on contact, whichever branch ran above.
        if (currentHitDataIndex == HitDataIndexName.SUPER_ATK_PUSH)
        {
            currentState.ReloadState(null);
        }
        // Reached on every path except the early return, so the opponent reacts to blocked and
        // countered hits too.
        _oppenent.OnGetHit(hitdData, position);
    }
    private void OnGetDame(int dame)
    {
        if (trainingMode)
        {
            return;
        }
        HP -= dame;
    }
    public override void OnWin()
    {
        ChangeState(winState);
    }
    public override void OnDead()
    {
        // In survival mode, a defeat only ends the battle when CheckEndSurvivalMode says so;
        // otherwise the GUI brings in a new enemy.
        if (SingletonMono<GameManager>.I.gameMode == GameMode.SURVIVAL)
        {
            if (!SingletonMono<GameManager>.I.CheckEndSurvivalMode())
            {
                SingletonMono<InGameGUI>.I.ActShowNewEnemy();
            }
            else
            {
                _oppenent.OnWin();
                SingletonMono<InGameManager>.I.BattleEnd(true);
                //end Game
                SingletonMono<InGameGUI>.I.ActEndFight(true);
            }
        }
        else
        {
            _oppenent.OnWin();
            SingletonMono<InGameManager>.I.BattleEnd(true);
            //end Game
            SingletonMono<InGameGUI>.I.ActEndFight(true);
        }
        // Ordered before base.OnDead. ChangeState ignores requests once _isDead is set.
        ChangeState(deadState);
        base.OnDead();
    }
    /// <summary>
    /// Call by op
    /// </summary>
    /// <param name="hit"></param>
    public override void OnGetHit(HitData hit, Vector3 position)
    {
        //call State
        if (hit.hitType == HitType.Normal)
        {
            OnGetNormalHit(hit, position);
        }
        else if (hit.hitType == HitType.Hard)
        {
            OnGetHardHit(hit, position);
        }
        else if (hit.hitType == HitType.Broken)
        {
            OnGetBrokenHit(hit, position);
        }
        // Any hit with a direction shakes the camera, even when it was blocked or countered.
        if (hit.hitDirection != HitDirection.None)
        {
            SingletonMono<CameraFxHandle>.I.ShakeShort();
        }
    }

    private void OnGetNormalHit(HitData hit, Vector3 position)
    {
        // A blocked normal hit deals no damage; the block state is only reloaded.
        if (currentState.ID == StateID.BlockStateID)
        {
            currentState.ReloadState(null);
        }
        else if (canCounterAtk && currentState.ID == StateID.CounterStateID && hit.canCounter)
        {
            // A successful counter sends the COUNTER hit back to the opponent and reloads the
            // counter state instead of taking damage.
            HitData counter = GetHitData(HitDataIndexName.COUNTER);
            _oppenent.OnGetHit(counter, Vector3.zero);
            currentState.ReloadState(null);
            if (counter.hitFx != null)
            {
                Transform fxTrans = effectSpam.SpawnPrefab(counter.hitFx);
                // The counter effect sits one unit past the contact point toward the opponent.
                fxTrans.position = position + GetOpDirection();
            }
        }
        else if (currentState.ID == StateID.HitNormalStateID)
        {
            // A hit that arrives while already in hit-stun restarts that state with the new data
            // instead of re-entering it.
            OnGetDame(hit.dame);
            hitNormalState.hitData = hit;
            hitNormalState.ReloadState(null);
        }
        else
        {
            OnGetDame(hit.dame);
            hitNormalState.hitData = hit;
            ChangeState(hitNormalState);
        }
    }
    /// <summary>
    /// Same order of checks as OnGetNormalHit, but it uses hitHardState and spawns no counter
    /// effect.
    /// </summary>
    private void OnGetHardHit(HitData hit, Vector3 position)
    {
        if (currentState.ID == StateID.BlockStateID)
        {
            currentState.ReloadState(null);
        }
        else if (canCounterAtk && currentState.ID == StateID.CounterStateID && hit.canCounter)
        {
            HitData counter = GetHitData(HitDataIndexName.COUNTER);
            _oppenent.OnGetHit(counter, Vector3.zero);
            currentState.ReloadState(null);
        }
        else if (currentState.ID == StateID.HitHardStateID)
        {
            OnGetDame(hit.dame);
            hitHardState.hitData = hit;
            hitHardState.ReloadState(null);
        }
        else
        {
            OnGetDame(hit.dame);
            hitHardState.hitData = hit;
            ChangeState(hitHardState);
        }
    }
    /// <summary>
    /// Broken hits skip the block and counter checks entirely and always deal damage through the
    /// normal hit state.
    /// </summary>
    private void OnGetBrokenHit(HitData hit, Vector3 position)
    {
        if (currentState.ID == StateID.HitNormalStateID)
        {
            OnGetDame(hit.dame);
            hitNormalState.hitData = hit;
            hitNormalState.ReloadState(null);
        }
        else
        {
            OnGetDame(hit.dame);
            hitNormalState.hitData = hit;
            ChangeState(hitNormalState);
        }
    }
    public override void AlertAI(StateID stateID)
    {
        aiControl.Alert(stateID);
    }
    public override void AlertUltimateMove()
    {
        aiControl.AlertUltimateMove();
    }
    public bool IsMaxKi()
    {
        // An exact comparison: true only when KI equals maxKI.
        return KI == maxKI;
    }

    public override void OnPause()
    {
        audioHandle.PauseSound(SoundIndex.KI_CHARGE_LOOP);
    }

    public override void OnResume()
    {
        audioHandle.ResumeSound(SoundIndex.KI_CHARGE_LOOP);
    }
}

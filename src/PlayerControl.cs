/*
 * A player-controlled fighter. InitFighter wires the HUD, components and a state machine of player
 * states, and StartFight enters the idle state. Each unpaused Update polls input, runs the current
 * state and lets it choose the next one, and ChangeState reports every new state ID to the
 * opponent's AlertAI. Outgoing hits pass through hitOpponent, which picks block, counter or damage
 * effects before handing HitData to the opponent. Incoming hits are routed by HitType to a block
 * reload, a counter strike or a hit-reaction state.
 */
using System;
using PathologicalGames;
using UnityEngine;

public class PlayerControl : BaseCharacter {
    [HideInInspector]
    public InputManager inputCtr;

    public PlayerIdleState idleState;
    public PlayerMoveState moveState;
    public PlayerAtkComboState[] atkComboState;
    public PlayerDashState dashState;
    public PlayerBlockState blockState;
    public PlayerCounterState counterState;
    public PlayerChargeEnergyState chargeEnergyState;
    public PlayerNormalMoveState normalMoveState;
    public PlayerUltimateMoveState ultimateMoveState;
    public PlayerSuperMoveState superMoveState;
    public PlayerHitNormalState hitNormalState;
    public PlayerHitHardState hitHardState;
    public PlayerDeadState deadState;
    public PlayerWinState winState;

    public override void InitFighter(CharacterInfo[] _lvPowerInfo) {
        // In training mode OnGetDame ignores damage, so HP never drops.
        trainingMode = SingletonMono<GameManager>.I.gameMode == GameMode.TRANING;
        levelPowerInfo = _lvPowerInfo;
        hub = SingletonMono<InGameGUI>.I.p1Hub;
        // MakeFighter has to run first, because MakeFSM loads power data that uses the animator,
        // effectSpam and audioHandle set up there.
        MakeFighter();
        MakeFSM();
    }

    public override void StartFight() {
        ChangeState(idleState);
    }

    #region INIT

    void MakeFighter() {
        name = "Player_" + currentPowerData.fighterName;
        _trans = transform;

        //Make Body object
        bodyTrans = _trans.Find("BODY");
        // Adds an empty helper child under BODY. CalculatorSpawnPosition places it at a local
        // offset to get a world position that follows the body's flip and rotation.
        GameObject tmpObj = new GameObject();
        tmpObj.transform.SetParent(bodyTrans);
        tmpObj.transform.localPosition = Vector3.zero;
        tmpObj.transform.localScale = Vector3.one;
        tmpTrans = tmpObj.transform;

        effectSpam = GetComponent<FighterEffectSpam>();
        effectSpam.Init();
        audioHandle = GetComponent<AudioHandle>();
        audioHandle.InitAudio(currentPowerData.soundData);
        ghostEffect = GetComponentInChildren<GhostEffect>();
        animator = GetComponent<Animator>();
        moveHandler = GetComponent<FighterMoveController2D>(); //don't remove
        inputCtr = new InputManager();
    }

    void MakeFSM() {
        idleState = new PlayerIdleState(this);
        moveState = new PlayerMoveState(this);
        // The array holds six states, and the loop fills the first GameConfig.MAX_ATK_COMBO of
        // them.
        atkComboState = new PlayerAtkComboState[6];

        for (int i = 0; i < GameConfig.MAX_ATK_COMBO; i++) {
            atkComboState[i] = new PlayerAtkComboState(this, i);
        }

        dashState = new PlayerDashState(this);
        blockState = new PlayerBlockState(this);
        counterState = new PlayerCounterState(this);
        chargeEnergyState = new PlayerChargeEnergyState(this);
        normalMoveState = new PlayerNormalMoveState(this);
        ultimateMoveState = new PlayerUltimateMoveState(this);
        superMoveState = new PlayerSuperMoveState(this);
        hitNormalState = new PlayerHitNormalState(this);
        hitHardState = new PlayerHitHardState(this);
        deadState = new PlayerDeadState(this);
        winState = new PlayerWinState(this);

        LoadLevelPower();

        // A placeholder state lets the first ChangeState call ExitState on a real object before
        // StartFight switches to idle.
        currentState = new NullState();
    }

    /// <summary>
    /// Only the states listed here reload their data when the power level changes.
    /// </summary>
    void LoadStateData() {
        idleState.LoadData();
        moveState.LoadData();

        for (int i = 0; i < GameConfig.MAX_ATK_COMBO; i++) {
            atkComboState[i].LoadData();
        }

        dashState.LoadData();
        superMoveState.LoadData();
        counterState.LoadData();
        normalMoveState.LoadData();
        ultimateMoveState.LoadData();

        int cnt = currentPowerData.hitDataList.Length;

        for (int i = 0; i < cnt; i++) {
            if (currentPowerData.hitDataList[i].hitFx != null) {
                effectSpam.AddNewPrefab(currentPowerData.hitDataList[i].hitFx, 1, 10); //preload effect for better performance
            }
        }
    }

    public void LoadLevelPower() {
        ChangeAnimationController(currentPowerData.animatorController);
        maxKI = currentPowerData.maxKI;
        // KI starts at half its maximum, so a maxKI of 100 gives 50.
        KI = maxKI / 2f;
        maxHP = currentPowerData.maxHP;
        HP = maxHP;

        // In survival mode the HP stored in GameManager carries over when it is positive. A value
        // of zero or less means the player starts at full HP.
        if (SingletonMono<GameManager>.I.gameMode == GameMode.SURVIVAL) {
            if (SingletonMono<GameManager>.I.currentHP > 0) {
                HP = SingletonMono<GameManager>.I.currentHP;
            }
        }

        def = currentPowerData.def;
        LoadStateData();
    }

    public void PowerUpLevel() {
        // The level is raised first, and every stat below is then read from currentPowerData.
        currentPowerLevel++;

        if (currentPowerLevel < levelPowerInfo.Length) {
            // The animator controller is swapped only when the controller name differs from the
            // previous level's.
            if (previousPowerData.animatorController.Equals(currentPowerData.animatorController) == false) {
                ChangeAnimationController(currentPowerData.animatorController);
            }

            maxKI = currentPowerData.maxKI;
            maxHP = currentPowerData.maxHP;
            // HP rises by the gain in maximum HP, so the amount missing stays the same. With a max
            // of 1000 rising to 1200, HP 600 becomes 800.
            HP += (maxHP - previousPowerData.maxHP);
            def = currentPowerData.def;
            LoadStateData();
            audioHandle.LoadAudio(currentPowerData.soundData);
        }
        else {
            // Past the last level the index is clamped back, and nothing is reloaded.
            currentPowerLevel = levelPowerInfo.Length - 1;
        }
    }

    void ChangeAnimationController(string animatorController) {
        string path = string.Format("Animator/{0}", animatorController);
        // The controller is loaded from Resources at the path "Animator/<name>".
        animator.runtimeAnimatorController = (RuntimeAnimatorController)Resources.Load(path);
    }

    #endregion

    void Update() {
        if (!_isPause) {
            inputCtr.UpdateInput();
            // The state runs before CheckNextState, so a transition takes effect after this
            // frame's state logic.
            currentState.ExcuseState();
            currentState.CheckNextState();
        }
    }

    #region Common
    public void UpdateFacingEnemy() {
        Vector3 moveDir;
        // Equal x positions fall into the left-facing branch.
        if (_oppenent._trans.position.x > _trans.position.x) {
            isFacingRight = true;
            bodyTrans.localScale = Vector3.one;

            // On the ground the body keeps a flat direction. In the air it turns to point at the
            // opponent.
            if (moveHandler.isGrounded) {
                moveDir = Vector3.right;
            }
            else {
                moveDir = _oppenent._trans.position - _trans.position;
                moveDir.Normalize();
            }
        }
        else {
            isFacingRight = false;
            // The -1 x scale mirrors the body, so the air direction below is reversed to keep the
            // mirrored front aimed at the opponent.
            bodyTrans.localScale = new Vector3(-1f, 1f, 1f);

            if (moveHandler.isGrounded) {
                moveDir = Vector3.right;
            }
            else {
                moveDir = _trans.position - _oppenent._trans.position;
                moveDir.Normalize();
            }
        }

        bodyTrans.right = moveDir;
    }

    /// <summary>
    /// This always aims straight at the opponent, even on the ground, and leaves isFacingRight
    /// unchanged.
    /// </summary>
    public void ForceFacingEnemy() {
        Vector3 moveDir;
        if (_oppenent._trans.position.x > _trans.position.x) {
            bodyTrans.localScale = Vector3.one;
            moveDir = _oppenent._trans.position - _trans.position;
        }
        else {
            bodyTrans.localScale = new Vector3(-1f, 1f, 1f);
            moveDir = _trans.position - _oppenent._trans.position;
        }

        moveDir.Normalize();
        bodyTrans.right = moveDir;
    }

    public void StopFacingEnemy() {
        bodyTrans.right = Vector3.right;
    }

    public void RecoveryKI() {
        KI += 5f;
    }

    public void ChangeState(BasicState nextState) {
        // Once the fighter is dead, state changes are dropped and the current state stays.
        if (!_isDead) {
            currentState.ExitState();
            currentState = nextState;
            currentState.EnterState();
            // The opponent learns every state the player enters, which is how its AI reacts.
            _oppenent.AlertAI(currentState.ID); //send for AI
        }
    }

    public Vector3 CalculatorSpawnPosition(Vector3 offset) {
        tmpTrans.localPosition = offset;
        return tmpTrans.position;
    }
    #endregion

    #region ACTION

    public Vector3 GetAtkDirection() {
        // On the ground the attack follows the root transform's right axis, flipped for facing. In
        // the air it aims at the opponent.
        if (moveHandler.isGrounded) {
            if (isFacingRight) {
                return _trans.right;
            }
            else {
                return -_trans.right;
            }
        }

        return (_oppenent._trans.position - _trans.position).normalized;
    }

    public Vector3 GetOpDirection() {
        return (_oppenent._trans.position - _trans.position).normalized;
    }

    public override void hitOpponent(Vector3 position) {
        // A super move that meets an opponent in an attack combo deals nothing.
        if (stateID == StateID.SuperMoveStateID && _oppenent.stateID == StateID.AtkComboStateID) {
            return;
        }

        HitData hit = GetHitData(currentHitDataIndex);

        // A counterable hit into an active counter spawns nothing here, because the opponent's
        // OnGetHit handles the counter strike.
        if (_oppenent.canCounterAtk && _oppenent.stateID == StateID.CounterStateID && hit.canCounter) {
            //pass
        }
        else if (_oppenent.stateID == StateID.BlockStateID && !hit.canBreakBlock) {
            //spawn block hit fx
            AtkReloadParam param = new AtkReloadParam(isHit: false, isBlock: true);
            currentState.ReloadState(param);

            if (stateID == StateID.AtkComboStateID) {
                effectSpam.SpawnBlockFX(position);
                audioHandle.PlaySound(SoundIndex.HIT_3);
            }
        }
        else {
            //spawn attack hit fx
            if (hit.hitFx != null) {
                Transform tmpObj = effectSpam.SpawnPrefab(hit.hitFx);
                // The effect is placed 10 units from the contact point toward the opponent.
                tmpObj.position = position + GetOpDirection() * 10f;
            }

            audioHandle.PlaySound(hit.hitSound);

            //reset atk index for normal atk 
            if (stateID == StateID.AtkComboStateID) {
                AtkReloadParam param = new AtkReloadParam(isHit: true, isBlock: false);
                currentState.ReloadState(param);
            }
        }

        // A SUPER_ATK_PUSH hit reloads the current state whether or not it was blocked.
        if (currentHitDataIndex == HitDataIndexName.SUPER_ATK_PUSH) {
            currentState.ReloadState(null);
        }

        // The hit data always reaches the opponent, which makes its own block, counter or damage
        // decision.
        _oppenent.OnGetHit(hit, position);
    }

    #endregion

    #region Fighter Behavior

    void OnGetDame(int dame) {
        // Damage is skipped entirely in training mode.
        if (trainingMode) return;
        HP -= dame;
    }

    public override void OnWin() {
        ChangeState(winState);
    }

    public override void OnDead() {
        SingletonMono<InGameManager>.I.BattleEnd(false);
        SingletonMono<InGameGUI>.I.ActEndFight(false);
        _oppenent.OnWin();

        ChangeState(deadState);
        base.OnDead();
    }

    public override void OnGetHit(HitData hit, Vector3 position) {
        // Hit types other than Normal, Hard and Broken cause no state change. The camera still
        // shakes for any hit that has a direction.
        if (hit.hitType == HitType.Normal) {
            OnGetNormalHit(hit, position);
        }
        else if (hit.hitType == HitType.Hard) {
            OnGetHardHit(hit, position);
        }
        else if (hit.hitType == HitType.Broken) {
            OnGetBrokenHit(hit, position);
        }

        if (hit.hitDirection != HitDirection.None) {
            SingletonMono<CameraFxHandle>.I.ShakeShort();
        }
    }

    void OnGetNormalHit(HitData hit, Vector3 position) {
        // A block absorbs the hit with no damage and only reloads the block state.
        if (currentState.ID == StateID.BlockStateID) {
            currentState.ReloadState(null);
        }
        else if (canCounterAtk && currentState.ID == StateID.CounterStateID && hit.canCounter) {
            HitData hitCounter = GetHitData(HitDataIndexName.COUNTER);
            _oppenent.OnGetHit(hitCounter, Vector3.zero);
            currentState.ReloadState(null);

            if (hitCounter.hitFx != null) {
                Transform tmpObj = effectSpam.SpawnPrefab(hitCounter.hitFx);
                tmpObj.position = position + GetOpDirection();
            }
        }
        else {
            //normal hit
            if (currentState.ID == StateID.HitNormalStateID) {
                OnGetDame(hit.dame);
                hitNormalState.hitData = hit;
                hitNormalState.ReloadState(null);
            }
            else {
                OnGetDame(hit.dame);
                hitNormalState.hitData = hit;
                ChangeState(hitNormalState);
            }
        }
    }

    /// <summary>
    /// Hard hits follow the same block and counter rules, but a counter spawns no effect, and the
    /// damage reaction uses the hard hit state.
    /// </summary>
    void OnGetHardHit(HitData hit, Vector3 position) {
        if (currentState.ID == StateID.BlockStateID) {
            currentState.ReloadState(null);
        }
        else if (canCounterAtk && currentState.ID == StateID.CounterStateID && hit.canCounter) {
            HitData hitCounter = GetHitData(HitDataIndexName.COUNTER);
            _oppenent.OnGetHit(hitCounter, Vector3.zero);
            currentState.ReloadState(null);
        }
        else {
            //normal hit
            if (currentState.ID == StateID.HitHardStateID) {
                OnGetDame(hit.dame);
                hitHardState.hitData = hit;
                hitHardState.ReloadState(null);
            }
            else {
                OnGetDame(hit.dame);
                hitHardState.hitData = hit;
                ChangeState(hitHardState);
            }
        }
    }

    /// <summary>
    /// Broken hits ignore blocking and countering and always deal damage through the normal hit
    /// state.
    /// </summary>
    void OnGetBrokenHit(HitData hit, Vector3 position) {
        if (currentState.ID == StateID.HitNormalStateID) {
            OnGetDame(hit.dame);
            hitNormalState.hitData = hit;
            hitNormalState.ReloadState(null);
        }
        else {
            OnGetDame(hit.dame);
            hitNormalState.hitData = hit;
            ChangeState(hitNormalState);
        }
    }

    #endregion

    #region pause and reume

    public override void OnPause() {
        // Only the KI charge loop sound is paused and resumed here.
        audioHandle.PauseSound(SoundIndex.KI_CHARGE_LOOP);
    }

    public override void OnResume() {
        audioHandle.ResumeSound(SoundIndex.KI_CHARGE_LOOP);
    }
    #endregion
}

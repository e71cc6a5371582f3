/*
 * Drives an NPC fighter by pairing a current task with the fighter's state machine.
 * IdleStateThinking picks a task through GetNewTask when none is set and then sends the fighter
 * into the state that pursues it, while each NPC state calls its own thinking method here to
 * choose the next step. State changes go straight through the parent NpcControl or, when queued,
 * through the ExecuteState coroutine, whose isChangingState flag makes most thinking methods
 * return early while it waits. Alert flags record which opponent moves were announced, and the
 * move and charge thinking react to them first. Every random choice is a percentage roll against
 * the ConfigAIRecord loaded by InitData, which must run before any thinking method.
 */
using UnityEngine;
using System.Collections;

public class AIControl : MonoBehaviour {

	/// <summary>
	/// Owning fighter; every state change, KI read and opponent lookup goes through it.
	/// </summary>
	NpcControl _parent;

	Transform _mTrans;

    MapInfo _currentMap;

    /// <summary>
    /// Per-level tuning: percentage rates compared in WillActive and distance thresholds compared
    /// with GetOpDistance, chosen by the enemy AI level in InitData.
    /// </summary>
    ConfigAIRecord aiParam;

    /// <summary>
    /// Goal the AI is pursuing; None makes the next idle thinking pass choose a new one.
    /// </summary>
    public TaskIndex currentTask;

    // if Ai Is Changin State , no thinking

    bool isChangingState;

    /// <summary>
    /// Holds only the most recently started ExecuteState, which is the one ForceStopTask can stop.
    /// </summary>
    IEnumerator coroutine;

    // alert attack
    bool alertNormalMove;
    bool alertUltimateMove;
    bool alertAtkCombo;
    bool alertAtkStrong;
    bool alertCounter;


    /// <summary>
    /// Caches the transform, the map and the parent NpcControl, clears the task and loads the
    /// parameter record for the level GameManager reports; GetComponentInParent searches this
    /// object and its ancestors.
    /// </summary>
    public void InitData()
    {
        _mTrans = transform;

		_currentMap = GameObject.FindGameObjectWithTag("MAP").GetComponent<MapInfo>();

		_parent = GetComponentInParent<NpcControl>();

        // INIT TASK


        currentTask = TaskIndex.None;

        // get ai level
        int level = SingletonMono<GameManager>.I.GetEnemyAILevel();

        // load param

        aiParam = ConfigDataManager.configAI.GetRecord(level);
       

    }

    /// <summary>
    /// Delays a state change: thinking is suspended for delay seconds, then the flag is cleared and
    /// the fighter switches state. Stopping the coroutine during the wait skips both the switch and
    /// the flag reset, which is why ForceStopTask clears the flag itself.
    /// </summary>
    IEnumerator ExecuteState(BasicState nextState, float delay)
    {
        isChangingState = true;
        yield return new WaitForSeconds(delay);
        isChangingState = false;
        _parent.ChangeState(nextState);
    }

    /// <summary>
    /// Switches at once, with no delay and without touching the task.
    /// </summary>
    void ForceExecuteState(BasicState nextState)
    {
        _parent.ChangeState(nextState);
    }

    void ChangeTask(TaskIndex _taskIndex)
    {
        currentTask = _taskIndex;
    }

    /// <summary>
    /// Sets the task and drops the fighter to idle at once, so the current state stops and the idle
    /// pass acts on the new task.
    /// </summary>
    void ForceChangeTask(TaskIndex _taskIndex)
    {
        currentTask = _taskIndex;
        // force
        _parent.ChangeState(_parent.idleState);
    }

    /// <summary>
    /// Sets the task now but returns to idle only after delay seconds, through ExecuteState.
    /// </summary>
    void DelayChangeTask(TaskIndex _taskIndex,float delay)
    {
        currentTask = _taskIndex;

        // delay
        coroutine = ExecuteState(_parent.idleState, delay);
        StartCoroutine(coroutine);
    }
    /// <summary>
    /// Clears the task and cancels a pending delayed state change without moving the fighter into
    /// any state.
    /// </summary>
    public void ForceStopTask()
    {
        currentTask = TaskIndex.None;

        if (isChangingState)
        {
            StopCoroutine(coroutine);
            isChangingState = false;
        }
    }
	// end current task
	public void EndCurrentTask()
	{

		currentTask = TaskIndex.None;

        // Unlike CompleteTask, this also forces the fighter into idle straight away.
        ForceExecuteState(_parent.idleState);


    }

    /// <summary>
    /// Clears the task but leaves the current state running; a new task is chosen on the next idle
    /// pass.
    /// </summary>
    public void CompleteTask()
    {
        currentTask = TaskIndex.None;
    }

    /// <summary>
    /// Acts on the task from the idle state: training mode and a pending delayed change do nothing,
    /// a dead opponent sends the fighter to the win state, and with no task one is chosen here and
    /// acted on at a later call.
    /// </summary>
    public void IdleStateThinking()
    {

		if (_parent.isTraining) {
            return;
        }
        // is changing state
        if (isChangingState)
        {
            return;
        }

        // player is dead
        if (_parent._oppenent.isDead)
        {
            _parent.ChangeState(_parent.winState);
            return;
        }
        if (currentTask == TaskIndex.None)
        {
            GetNewTask();
            return;
        }

        // Transform and charge tasks both go to the charge state, which itself transforms when KI
        // is full below the top power level. Attacks start only inside their range, queued after
        // action_delay; outside it the fighter enters the move state and MoveStateThinking
        // finishes the approach.
        float opDistance = GetOpDistance();

        // task and action priority

        // priority _ 1

        if( currentTask == TaskIndex.WantToTransform || currentTask == TaskIndex.WantToChargeEnergy)
        {
            // back to charge
            ForceExecuteState(_parent.chargeEnergyState);
        }
        // priority _ 2
        else if (currentTask == TaskIndex.WantToAtk)
        {
            if (opDistance < aiParam.melee_range)
            {
                // atk
                coroutine = ExecuteState(_parent.atkComboState[0], aiParam.action_delay);
                StartCoroutine(coroutine);
            }
            else
            {
                // if out of range enter move state
                ForceExecuteState(_parent.moveState);
            }
        }
        else if( currentTask == TaskIndex.WantToStrongAtk)
        {
            if( opDistance < aiParam.strong_atk_range)
            {
                // move state
                coroutine = ExecuteState(_parent.superMoveState, aiParam.action_delay);
                StartCoroutine(coroutine);
            }
            else
            {
                ForceExecuteState(_parent.moveState);
            }
        }
        else if( currentTask == TaskIndex.WantToCounter)
        {
            if( opDistance < aiParam.melee_range)
            {
                coroutine = ExecuteState(_parent.counterState, aiParam.action_delay);
                StartCoroutine(coroutine);
            }else
            {
                ForceExecuteState(_parent.moveState);
            }
        }
        // priority _ 3
        else if( currentTask == TaskIndex.WantToUltimateMove)
        {
            // Skills ask the state's own CanEnterState; when it refuses, the fighter charges
            // energy instead.
            if( _parent.ultimateMoveState.CanEnterState())
            {
                ForceExecuteState(_parent.ultimateMoveState);
            }else
            {
                ForceExecuteState(_parent.chargeEnergyState);
            }
        }
        else if (currentTask == TaskIndex.WantToNormalMove)
        {
            if (_parent.normalMoveState.CanEnterState())
            {
                ForceExecuteState(_parent.normalMoveState);
            }
            else
            {
                ForceExecuteState(_parent.chargeEnergyState);
            }
        }
    }


    /// <summary>
    /// Checks candidates in a fixed priority order and takes the first that passes; if every check
    /// fails the task stays None and the next idle pass tries again.
    /// </summary>
    void GetNewTask()
    {
        float opDistance = GetOpDistance();

        // 1 try active transform
        if ( _parent.IsMaxKi() && !_parent.isMaxPowerLevel)
        {
            if (WillActive(aiParam.transorm_rate) || _parent._oppenent.isMaxPowerLevel)
            {
                ChangeTask(TaskIndex.WantToTransform);
                return;
            }
        }
        // 2 - Op not near
        if ( opDistance >aiParam.melee_range)
        {
            // no ki - neccesary
            if( _parent.KI < 30)
            {
                ChangeTask(TaskIndex.WantToChargeEnergy);
                return;
            }
            // some ki - random
            else if( _parent.KI <100 && WillActive(aiParam.charge_rate))
            {
                ChangeTask(TaskIndex.WantToChargeEnergy);
                return;
            }
            // choose task with this priority
            else if( !_parent.isMaxPowerLevel && WillActive(aiParam.transorm_rate))
            {
                ChangeTask(TaskIndex.WantToTransform);
                return;
            }
        }
        // 3 melee task

        if( WillActive(aiParam.melee_rate))
        {
            ChangeTask(ChooseMeleeTask());
            return;
        }

        // 4 out of range task

        if (opDistance > aiParam.melee_range)
        {
            if ( WillActive(aiParam.normal_skill_rate))
            {
                ChangeTask(TaskIndex.WantToNormalMove);
                return;
            }
            else if (WillActive(aiParam.super_skill_rate))
            {
                ChangeTask(TaskIndex.WantToUltimateMove);
                return;
            }
        }
    }

    // atk combo thinking

    public void AtkComboThinking(int comboIndex, bool isHitOp, bool isHitGuard)
    {
        if (isChangingState)
        {
            return;
        }
		// Hits 0 to 2 chain into the next hit: at once on a hit, after 0.05 s against a guard
		// unless the counter-block roll switches to a strong attack, and after 0.1 s on a miss
		// unless the stop roll ends the task.
		if (comboIndex < 3) {
			if (isHitOp) {
				ForceExecuteState (_parent.atkComboState [comboIndex + 1]);
			} else if (isHitGuard) {
				// counter?
				if (WillActive (aiParam.counter_block_rate)) {
					ForceChangeTask (TaskIndex.WantToStrongAtk);
				} else {
					// out
					coroutine = ExecuteState (_parent.atkComboState [comboIndex + 1], 0.05f);
                    StartCoroutine (coroutine);
				}
			} else {
                // missed
                // some times stop atk

                if (WillActive(aiParam.stop_atk_rate))
                {
                    EndCurrentTask();
                }
                else
                {
                    coroutine = ExecuteState(_parent.atkComboState[comboIndex + 1], 0.1f);
                    StartCoroutine(coroutine);
                }
			}
		} else {
            // Hit 3 ends the combo: only a landed hit can follow up with a dash, queued 0.2 s
            // later when the dash is affordable and its roll passes; otherwise the task completes
            // and the combo state plays out to its end time before going idle.
            if( isHitOp)
            {
                if( _parent.dashState.CanEnterState() && WillActive (aiParam.dash_atk_combo_rate)) {
					coroutine = ExecuteState (_parent.dashState, 0.2f);
                    StartCoroutine(coroutine);
                }
                else
                {
                    CompleteTask();
                }
            }else
            {
                CompleteTask(); 
            }
            return;

        }
    }

    /// <summary>
    /// Runs on each dash-state check after its change time, so unless a change is pending it
    /// repeats: the attack task is cleared, an ultimate is tried by roll, and otherwise an
    /// affordable dash is restarted, spending KI again.
    /// </summary>
    public void DashAtkThinging()
    {
        if (isChangingState)
        {
            return;
        }
        // result the attack task
        CompleteTask();

        // try attack
        if ( _parent.ultimateMoveState.CanEnterState() && WillActive(aiParam.super_skill_rate) )
        {
            ForceChangeTask(TaskIndex.WantToUltimateMove);
            return;
        }

        // retry dash atc
        if (_parent.dashState.CanEnterState() )
        {
            _parent.dashState.ResetDash();
        }
    }



    /// <summary>
    /// Reactions come before the approach, each checked in turn and taken on the first roll that
    /// passes: a normal skill alert may block for 1.5 s; an ultimate alert may dash, block for 3.5
    /// s or answer with an ultimate.
    /// </summary>
    public void MoveStateThinking()
    {
        if (isChangingState)
        {
            return;
        }

        // defend
        if (alertNormalMove && WillActive(aiParam.defend_rate))
        {
            _parent.blockState.SetBlockTime(1.5f);
            ForceExecuteState(_parent.blockState);
            return;
        }

        // counter -> curial
        if (alertUltimateMove)
        {
            if (_parent.dashState.CanEnterState() && WillActive(aiParam.dash_counter_rate))
            {
                ForceExecuteState(_parent.dashState);
                return;
            }

            // block
            if( WillActive(aiParam.defend_rate))
            {
                _parent.blockState.SetBlockTime(3.5f);
                ForceExecuteState(_parent.blockState);
                return;
            }

            // ulti
            if( _parent.ultimateMoveState.CanEnterState() && WillActive(aiParam.super_skill_rate))
            {
                ForceChangeTask(TaskIndex.WantToUltimateMove);
                return;
            }
        }

        // Close-range combo, strong and counter alerts may be answered by a block, a combo task or
        // a strong-attack task. Then three distance bands apply: inside melee_range the fighter
        // stops and starts the attack for its task, ending any other task; inside strong_atk_range
        // only a strong attack starts while others keep closing in; beyond that it walks toward
        // the opponent. Example with melee 70 and strong 100: at 85 a WantToAtk task walks on, a
        // WantToStrongAtk task attacks.
        float distance = GetOpDistance();

        // counter combo atk- combo atk
        if( alertAtkCombo && distance < aiParam.defend_move_range)
        {
            if( WillActive(aiParam.counter_atk_rate))
            {
                _parent.blockState.SetBlockTime(1.0f);
                ForceExecuteState(_parent.blockState);
                return;
            }
        }
        // counter strong atk -vs atk combo
        if (alertAtkStrong && distance < aiParam.defend_move_range)
        {
            if (WillActive(aiParam.counter_strong_atk_rate))
            {
                ForceChangeTask(TaskIndex.WantToAtk);
                return;
            }
        }
        // conter counter -vs strong atk
        if( alertCounter && distance < aiParam.defend_move_range)
        {
            if( WillActive(aiParam.counter_counter_rate))
            {
                ForceChangeTask(TaskIndex.WantToStrongAtk);
                return;
            }
        }

        // task - check distance enough to execute task
        if (distance < aiParam.melee_range)
        {
            _parent.moveState.moveDirection = Vector2.zero;
            if (currentTask == TaskIndex.WantToAtk)
            {
                ForceExecuteState(_parent.atkComboState[0]);
            }
            else if (currentTask == TaskIndex.WantToCounter)
            {
                ForceExecuteState(_parent.counterState);
            }
            else if (currentTask == TaskIndex.WantToStrongAtk)
            {
                ForceExecuteState(_parent.superMoveState);
            }
            else
            {
                EndCurrentTask();
            }
        }
        else if (distance < aiParam.strong_atk_range)
        {
            if (currentTask == TaskIndex.WantToStrongAtk)
            {
                _parent.moveState.moveDirection = Vector2.zero;
                ForceExecuteState(_parent.superMoveState);
            }
            else
            {
                _parent.moveState.moveDirection = _parent.GetOpDirection();
            }
        }
        else
        {
            _parent.moveState.moveDirection = _parent.GetOpDirection();
        }
    }

    /// <summary>
    /// Runs every frame of charging: full KI ends the task first, then the same alert reactions as
    /// MoveStateThinking apply, and without a reaction a close opponent may trigger a melee task by
    /// roll.
    /// </summary>
    public void ChargeEnergyStateThinking( bool isMaxKi)
    {
        if (isChangingState)
        {
            return;
        }
        // max ki -> end task
        if (isMaxKi)
        {
            EndCurrentTask();
            return;
        }
		// defend
		if (alertNormalMove && WillActive(aiParam.defend_rate))
		{
			_parent.blockState.SetBlockTime(1.5f);
			ForceExecuteState(_parent.blockState);
			return;
		}

		// counter -> curial
		if (alertUltimateMove)
		{
			if (_parent.dashState.CanEnterState() && WillActive(aiParam.dash_counter_rate))
			{
				ForceExecuteState(_parent.dashState);
				return;
			}

			// block
			if( WillActive(aiParam.defend_rate))
			{
				_parent.blockState.SetBlockTime(3.5f);
				ForceExecuteState(_parent.blockState);
				return;
			}

			// ulti
			if( _parent.ultimateMoveState.CanEnterState() && WillActive(aiParam.super_skill_rate))
			{
				ForceChangeTask(TaskIndex.WantToUltimateMove);
				return;
			}
		}

		float distance = GetOpDistance();

		// counter combo atk- combo atk
		if( alertAtkCombo && distance < aiParam.defend_move_range)
		{
			if( WillActive(aiParam.counter_atk_rate))
			{
				_parent.blockState.SetBlockTime(1.0f);
				ForceExecuteState(_parent.blockState);
				return;
			}
		}
		// counter strong atk -vs atk combo
		if (alertAtkStrong && distance < aiParam.defend_move_range)
		{
			if (WillActive(aiParam.counter_strong_atk_rate))
			{
				ForceChangeTask(TaskIndex.WantToAtk);
				return;
			}
		}
		// conter counter -vs strong atk
		if( alertCounter && distance < aiParam.defend_move_range)
		{
			if( WillActive(aiParam.counter_counter_rate))
			{
				ForceChangeTask(TaskIndex.WantToStrongAtk);
				return;
			}
		}
        // melee
        if (distance < aiParam.defend_move_range && WillActive(aiParam.melee_rate))
        {
            ForceChangeTask(ChooseMeleeTask());
            return;
        }
    }

    /// <summary>
    /// Called when the block state is reloaded and has no pending-change check. SetBlockTime only
    /// raises the remaining time, so the 0.4 s matters only when less than that is left.
    /// </summary>
    public void BlockStateThinking()
    {
        if( alertAtkCombo)
        {
            // block inout
            _parent.blockState.SetBlockTime(0.4f);
        }
        
        float distance = GetOpDistance();

        // counter , reatk, re super
        if( distance < aiParam.melee_range && WillActive(aiParam.block_counter_rate))
        {
            ForceChangeTask(ChooseMeleeTask());
        }
    }

    /// <summary>
    /// Re-fires the normal skill with a fixed 60% chance while the state allows it, otherwise ends
    /// the task.
    /// </summary>
    public void NormalMoveThinging()
    {
        if( _parent.normalMoveState.CanEnterState() && WillActive(60))
        {
            _parent.normalMoveState.ResetMove();
        }else
        {
            EndCurrentTask();
        }
    }

    /// <summary>
    /// Follows a strong attack with a dash by roll when affordable; otherwise ends the task.
    /// </summary>
    public void StrongAtkThinging()
    {
        if (_parent.dashState.CanEnterState() && WillActive(aiParam.dash_atk_strong_rate))
        {
            ForceExecuteState(_parent.dashState);
        }else
        {
            EndCurrentTask();
        }
    }

    /// <summary>
    /// Called each frame after the counter's counterTime: within melee range the task becomes a
    /// combo attack, otherwise a dash by roll or the end of the task.
    /// </summary>
    public void CounterThinging()
    {
        // vs atk
        // vs strong atk
        // check distance , final

        float distance = GetOpDistance();

        if( distance < aiParam.melee_range)
        {
            ForceChangeTask(TaskIndex.WantToAtk);
        }else
        {
            if( _parent.dashState.CanEnterState() && WillActive(aiParam.dash_atk_counter_rate))
            {
                ForceExecuteState(_parent.dashState);
            }else
            {
                EndCurrentTask();
            }
        }
    }

    /// <summary>
    /// Only this clears the alert flags; Alert and AlertUltimateMove set them.
    /// </summary>
    public void ResetAlertData()
    {
        alertNormalMove = alertUltimateMove = alertAtkCombo = alertAtkStrong = alertCounter = false;
    }

    /// <summary>
    /// Maps an announced opponent state to its flag; other StateID values are ignored.
    /// </summary>
    public void Alert( StateID stateID)
    {
        switch( stateID)
        {
            case StateID.AtkComboStateID:
                {
                    alertAtkCombo = true;
                    break;
                }
            case StateID.SuperMoveStateID:
                {
                    alertAtkStrong = true;
                    break;
                }
            case StateID.CounterStateID:
                {
                    alertCounter = true;
                    break;
                }
            case StateID.NormalMoveStateID:
                {
                    alertNormalMove = true;
                    break;
                }
        }
    }

    public void AlertUltimateMove()
    {
        alertUltimateMove = true;
    }

    // active by rate

    public bool WillActive(int rate)
    {
        // Roll is 0 to 99, each value equally likely, so rate is a percentage: 30 passes on rolls
        // 0 to 29, 0 never passes and 100 or more always does.
        int roll = (Random.Range(0, 10000) % 100);
        if( roll < rate)
        {
            return true;
        }
        return false ;
    }

    /// <summary>
    /// One roll split into consecutive bands: with atk_combo_rate 40 and atk_strong_rate 30, rolls
    /// 0 to 39 give a combo, 40 to 69 a strong attack and 70 to 99 a counter; whatever the two
    /// rates leave goes to the counter.
    /// </summary>
    public TaskIndex ChooseMeleeTask()
    {
        int roll = (Random.Range(0, 10000) % 100);

        if( roll < aiParam.atk_combo_rate)
        {
            return TaskIndex.WantToAtk;
        }
        else if( roll < aiParam.atk_combo_rate + aiParam.atk_strong_rate)
        {
            return TaskIndex.WantToStrongAtk;
        }else
        {
            return TaskIndex.WantToCounter;
        }
    }

    /// <summary>
    /// Full 3D distance between the two fighters' transforms, compared with the range values in
    /// aiParam.
    /// </summary>
    float GetOpDistance()
    {
        return Vector3.Distance(_mTrans.position, _parent._oppenent._trans.position);
    }
}

/// <summary>
/// Inspector-editable tuning set: percentage rates shown as 0 to 100 sliders, plus ranges and an
/// action delay with defaults.
/// </summary>
[System.Serializable]
public class AIParam
{
    [Header("Defend / Counter Rate")]
    [Range(0, 100.0f)]
    public int defendRate;
    [Range(0, 100.0f)]
    public int dashCounterRate;
    [Range(0, 100.0f)]
    public int counterAtkRate;
    [Range(0, 100.0f)]
    public int counterStrongAtkRate;
    [Range(0, 100.0f)]
    public int counterCounterRate;
    [Range(0, 100.0f)]
    public int counterBlockRate;
    [Range(0, 100.0f)]
    public int blockCounterRate;
    [Header("Melee Attack Rate")]
    [Range(0, 100.0f)]
    public int meleeRate;
    [Range(0, 100.0f)]
    public int atkComboRate;
    [Range(0, 100.0f)]
    public int atkStrongRate;
    [Range(0, 100.0f)]
    public int counterRate;
    [Range(0, 100.0f)]
    public int stopAtkRate;
    [Header("Skill Rate")]
    [Range(0, 100.0f)]
    public int normalSkillRate;
    [Range(0, 100.0f)]
    public int superSkillRate;
    [Header("KI Rate")]
    [Range(0, 100.0f)]
    public int chargeRate;
    [Range(0, 100.0f)]
    public int transormRate;
    [Header("Range Data")]
    public float meleeRange = 70;
    public float defendMoveRange = 100;
    public float strongAtkRange = 100;
    [Header("Delay Time Action")]
    public float actionDelay = 0.1f;
}


/// <summary>
/// delay gives a fresh random frame count on each read, from minFrame up to maxFrame - 1 because
/// the integer Random.Range excludes its maximum; equal bounds return minFrame.
/// </summary>
[System.Serializable]
public class DelayAction
{
    public int minFrame;
    public int maxFrame;

    public int delay
    {
        get { return Random.Range(minFrame, maxFrame); }
    }
}

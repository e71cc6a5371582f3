/*
 * A teleport attack that costs kiCost on entry and on every ResetDash. After waitTime it moves the
 * fighter next to the opponent, offset by CalDashPosition, and picks an attack animation from the
 * offset; after changeTime the AI decides each frame whether to chain, and after endTime the task
 * ends.
 */
using UnityEngine;

public class NPCDashState : BasicState {
	NpcControl _parent;

	DashStateData stateData;

	float _runStateTime;

    bool isAtk;

	public NPCDashState(NpcControl fighter)
	{
		_stateID = StateID.DashStateID;

		_parent = fighter;
	}

	public override void LoadData()
	{
		stateData = _parent.currentPowerData.dashStateData;
	}

	public override void EnterState()
	{
		_parent.animator.Play (AnimationIndex.DASH);
		_runStateTime = 0;
        isAtk = false;

		_parent.audioHandle.PlaySound (SoundIndex.TELEPORT);

		_parent.KI -= stateData.kiCost;
	}

	public override void ExcuseState()
	{
		if (!isAtk && _runStateTime > stateData.waitTime) {

            // teleport
            Vector3 dashTarget = _parent._oppenent._trans.position;
            Vector2 dashOffset = _parent.moveHandler.CalDashPosition(dashTarget);

            dashTarget.x += dashOffset.x;
            dashTarget.y += dashOffset.y;

            _parent._trans.position = dashTarget;

            _parent.UpdateFacingEnemy();

			// The larger offset component picks the animation: positive x plays DASH_ATK_BACK,
			// negative x DASH_ATK_FORWARD, positive y DASH_ATK_DOWN, otherwise DASH_ATK_UP.
			if (Mathf.Abs(dashOffset.x) > Mathf.Abs(dashOffset.y) )
			{
				if( dashOffset.x > 0)
				{
					_parent.animator.Play(AnimationIndex.DASH_ATK_BACK);
				}else
				{
					_parent.animator.Play(AnimationIndex.DASH_ATK_FORWARD);
				}
			}else
			{
				if( dashOffset.y > 0)
				{
					_parent.animator.Play(AnimationIndex.DASH_ATK_DOWN);
				}else
				{
					_parent.animator.Play(AnimationIndex.DASH_ATK_UP);
				}

			}

            isAtk = true;
		}

		_runStateTime += Time.deltaTime;
	}

	public override void CheckNextState()
	{
		if (_runStateTime > stateData.endTime) {
			_parent.aiControl.EndCurrentTask ();
		} else if (_runStateTime > stateData.changeTime) {
			_parent.aiControl.DashAtkThinging ();
		}

	}

    public override bool CanEnterState()
    {
        // Requires the opponent to accept dash attacks and KI to cover the cost, e.g. KI 40 with
        // cost 30 passes and leaves 10.
        if (_parent._oppenent.canBeDashAtk && _parent.KI >= stateData.kiCost)
        {
            return true;
        }
        return false;
    }

	// public for reset 
	public void ResetDash()
	{
		// Restarting the timer below changeTime keeps DashAtkThinging from running again until the
		// new dash reaches it.
		_parent.animator.Play(AnimationIndex.DASH);
		_runStateTime = 0;
		isAtk = false;

		_parent.audioHandle.PlaySound(SoundIndex.TELEPORT);

		_parent.KI -= stateData.kiCost;
	}
}

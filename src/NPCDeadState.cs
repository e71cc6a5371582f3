/*
 * Plays the fighter's death. Grounded on entry, it plays the dead animation, smash effect and
 * sound and flags the GUI at once; airborne, it falls under gravity with a sideways push opposite
 * its facing and runs the same landing sequence when the move handler reports touching ground.
 */
using UnityEngine;

public class NPCDeadState : BasicState {
	NpcControl _parent;

	public NPCDeadState(NpcControl fighter)
	{
		_stateID = StateID.NullStateID;

		_parent = fighter;
	}

    /// <summary>
    /// Downward acceleration added each second to the fall speed.
    /// </summary>
    float gravity = 900;

    float friction = 300;

    Vector2 _velocity = Vector2.zero;

	public override void EnterState()
	{
        if( _parent.moveHandler.isGrounded)
        {
            // play dead
            _parent.animator.Play(AnimationIndex.DEAD);

            _parent.effectSpam.SpawnGroundSmashFX();

            _parent.UpdateFacingEnemy();

            // play snd smash
            _parent.audioHandle.PlaySound(SoundIndex.GROUND_SMASH);

            // show dead one
            SingletonMono<InGameGUI>.I.startShowDeadOne = true;

        }else
        {
            // play effect
            _parent.ghostEffect.RunGhostFx(_parent.currentPowerData.ghostColor);


            _parent.animator.Play(AnimationIndex.FALL);

            // Facing right pushes left at 500 and the reverse otherwise; with friction 300 the
            // push would fade in about 1.7 s.
            if( _parent.isFacingRight)
            {
                _velocity.x = -500;
            }
            else
            {
                _velocity.x = 500;
            }
        }



	}

    public override void ExcuseState()
    {

        if (!_parent.moveHandler.isGrounded)
        {
            // apply gravity
            _velocity.y -= gravity * Time.deltaTime;

            // friction
            if( _velocity.x > 0)
            {
                // Friction slows the speed toward 0 from either side.
                _velocity.x -= friction * Time.deltaTime;
            }else
            {
                // A positive speed can dip just below zero for a frame; this branch then clamps it
                // back to zero.
                _velocity.x = Mathf.Min(0f, _velocity.x + friction * Time.deltaTime);
            }

            _parent.moveHandler.move(_velocity * Time.deltaTime);

            // Velocity is read back from the move handler after each move, so its result replaces
            // the value built above.
            _velocity = _parent.moveHandler.velocity;
                

        }

        // grounded
        if (_parent.moveHandler.becameGroundedThisFrame )
        {
            // stop effect
            _parent.ghostEffect.StopGhostFx();

            // play dead
            _parent.animator.Play(AnimationIndex.DEAD);

            _parent.effectSpam.SpawnGroundSmashFX();

            _parent.UpdateFacingEnemy();

            // play snd smash
            _parent.audioHandle.PlaySound(SoundIndex.GROUND_SMASH);

            // show dead one
            SingletonMono<InGameGUI>.I.startShowDeadOne = true;


        }

    }
}

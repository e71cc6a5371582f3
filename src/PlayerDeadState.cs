/*
 * Player death. On the ground the defeat plays at once. In the air the fighter falls, knocked back
 * at 500 units per second away from the side it faces, and the same defeat effects play on
 * landing, including setting InGameGUI.startShowDeadOne.
 */
using UnityEngine;

public class PlayerDeadState : BasicState
{
    PlayerControl _parent;
    float gravity = 900;
    float friction = 300;
    Vector2 _velocity = Vector2.zero;
    public PlayerDeadState(PlayerControl fighter)
    {
        _stateID = StateID.NullStateID;
        _parent = fighter;
    }

    public override void EnterState()
    {
        if (_parent.moveHandler.isGrounded)
        {
            _parent.animator.Play(AnimationIndex.DEAD);
            _parent.effectSpam.SpawnGroundSmashFX();
            _parent.UpdateFacingEnemy();
            _parent.audioHandle.PlaySound(SoundIndex.GROUND_SMASH);
            SingletonMono<InGameGUI>.I.startShowDeadOne = true;
        }
        else
        {
            _parent.ghostEffect.RunGhostFx(_parent.currentPowerData.ghostColor);
            _parent.animator.Play(AnimationIndex.FALL);
            if (_parent.isFacingRight)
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
            // Gravity adds 900 units per second of downward speed each second, while friction
            // trims the x speed by 300 per second.
            _velocity.y -= gravity * Time.deltaTime;
            // Friction slows the X speed toward 0 from either side.
            if (_velocity.x > 0)
            {
                _velocity.x -= friction * Time.deltaTime;
            }
            else
            {
                _velocity.x = Mathf.Min(0f, _velocity.x + friction * Time.deltaTime);
            }
            _parent.moveHandler.move(_velocity * Time.deltaTime);
            // The velocity is read back from the move controller after moving, so its reported
            // value feeds the next frame.
            _velocity = _parent.moveHandler.velocity;
        }
        // Only the landing frame triggers the defeat effects, so they play once.
        if (_parent.moveHandler.becameGroundedThisFrame)
        {
            _parent.ghostEffect.StopGhostFx();
            _parent.animator.Play(AnimationIndex.DEAD);
            _parent.effectSpam.SpawnGroundSmashFX();
            _parent.UpdateFacingEnemy();
            _parent.audioHandle.PlaySound(SoundIndex.GROUND_SMASH);
            SingletonMono<InGameGUI>.I.startShowDeadOne = true;
        }
    }

}

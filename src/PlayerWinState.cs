/// <summary>
/// Win plays the win animation and turns the fighter toward its opponent on entry, and overrides
/// nothing else.
/// </summary>
public class PlayerWinState : BasicState
{
    PlayerControl _parent;
    public PlayerWinState(PlayerControl fighter)
    {
        _stateID = StateID.WinStateID;
        _parent = fighter;
    }
    public override void EnterState()
    {
        _parent.animator.Play(AnimationIndex.WIN);
        _parent.UpdateFacingEnemy();
    }
}

/// <summary>
/// The knock-back of a hard hit: the normal one with its own state id and animation.
/// </summary>
public class PlayerHitHardState : PlayerHitNormalState
{
    public PlayerHitHardState(PlayerControl fighter) : base(fighter)
    {
        _stateID = StateID.HitHardStateID;
        animationName = AnimationIndex.HIT_HARD;
    }
}

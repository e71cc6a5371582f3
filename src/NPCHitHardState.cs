/// <summary>
/// The knock-back of a hard hit: the normal one with its own state id and animation.
/// </summary>
public class NPCHitHardState : NPCHitNormalState {
	public NPCHitHardState(NpcControl fighter) : base(fighter)
	{
		_stateID = StateID.HitHardStateID;
		animationName = AnimationIndex.HIT_HARD;
	}
}

/// <summary>
/// Does nothing; a fighter holds it until StartFight.
/// </summary>
public class NullState : BasicState
{
    public NullState()
    {
        _stateID = StateID.NullStateID;
    }
}

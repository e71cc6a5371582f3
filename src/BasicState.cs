/// <summary>
/// Base of every fighter state. The control runs ExcuseState then CheckNextState each frame;
/// ChangeState calls ExitState on the old state and EnterState on the new one.
/// </summary>
public class BasicState
{
    protected StateID _stateID;

    public StateID ID
    {
        get { return _stateID; }
    }

    public virtual void LoadData()
    {
    }

    public virtual void EnterState()
    {
    }

    public virtual void ExcuseState()
    {
    }

    public virtual void CheckNextState()
    {
    }

    public virtual void ExitState()
    {
    }

    public virtual void ReloadState(ReloadStateParam reloadData = null)
    {
    }

    public virtual bool CanEnterState()
    {
        return true;
    }
}

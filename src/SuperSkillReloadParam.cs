/// <summary>
/// Sent by a beam to its owner's state: isConvergent = the beam is over, isHasLoop = the beams
/// clash (push loop), isCanChangeState = the owner may leave the state now (its beam lost).
/// </summary>
public class SuperSkillReloadParam : ReloadStateParam
{
    public bool isConvergent;
    public bool isHasLoop;
    public bool isCanChangeState;

    public SuperSkillReloadParam(bool isConvergent, bool isHasLoop, bool isCanChangeState)
    {
        this.isConvergent = isConvergent;
        this.isHasLoop = isHasLoop;
        this.isCanChangeState = isCanChangeState;
    }
}

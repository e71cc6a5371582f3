/// <summary>
/// The AI's current goal.
/// </summary>
public enum TaskIndex
{
    None,
    WantToTransform,
    WantToChargeEnergy,
    WantToAtk,
    WantToStrongAtk,
    WantToCounter,
    WantToUltimateMove,
    WantToNormalMove
}

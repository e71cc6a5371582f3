/// <summary>
/// Ids of the fighter states; each state class shown stores its own id in _stateID from its
/// constructor.
/// </summary>
public enum StateID
{
    NullStateID,
    IdleStateID,
    MoveStateID,
    AtkComboStateID,
    DashStateID,
    BlockStateID,
    CounterStateID,
    ChargeEnergyStateID,
    NormalMoveStateID,
    UltimateMoveStateID,
    SuperMoveStateID,
    HitNormalStateID,
    HitHardStateID,
    WinStateID
}

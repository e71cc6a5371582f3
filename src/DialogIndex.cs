/// <summary>
/// Dialog ids; None is value 0, the enum's default.
/// </summary>
public enum DialogIndex
{
    None,
    MessageDialog,
    ExitGameDialog,
    DailyLoginDialog,
    BuyZeniDialog
}

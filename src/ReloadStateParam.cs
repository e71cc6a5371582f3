/// <summary>
/// Base of the data passed to BasicState.ReloadState.
/// </summary>
public class ReloadStateParam
{
}

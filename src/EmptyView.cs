/// <summary>
/// A View with no behaviour of its own, using View's defaults.
/// </summary>
public class EmptyView : View
{
	
}

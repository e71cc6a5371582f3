/// <summary>
/// The loading screens that live across scenes.
/// </summary>
public class GlobalGUI : SingletonMono<GlobalGUI>
{
    public LoadUIView loadUIView;
    public LoadBattle loadBattle;
    public LoadMainMenu loadMainMenu;
}

/// <summary>
/// Values 0..3; SelectModeView reads the ConfigGameMode row difficulty * 4 + mode.
/// </summary>
public enum GameMode
{
    VERSUS = 0,
    ARCADE = 1,
    SURVIVAL = 2,
    TRANING = 3
}

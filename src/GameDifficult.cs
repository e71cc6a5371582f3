/// <summary>
/// Values 0..2 pick the AI rows and, times four plus the mode, the ConfigGameMode row.
/// </summary>
public enum GameDifficult
{
    EASY,
    MEDIUM,
    HARD
}

/// <summary>
/// Index into AudioManager.musics.
/// </summary>
public enum MusicIndex
{
    MAIN,
    ARCADE,
    VERUS,
    PREPARE,
    BATTLE
}

/// <summary>
/// Normal and Hard can be blocked or countered; Broken always lands.
/// </summary>
public enum HitType
{
    Normal,
    Hard,
    Broken
}

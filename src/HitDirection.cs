/// <summary>
/// The way a hit drives its target; any value but None shakes the camera.
/// </summary>
public enum HitDirection
{
    None,
    Forward
}

/// <summary>
/// Where a hit drives the target; any value but None shakes the camera.
/// </summary>
public enum HitDirection
{
    None,
    Forward,
    Up,
    Down
}

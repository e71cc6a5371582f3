/// <summary>
/// Tells an attack state whether its hit landed or was blocked.
/// </summary>
public class AtkReloadParam : ReloadStateParam
{
    public bool isHitOP;
    public bool isHitBlock;

    public AtkReloadParam(bool isHit, bool isBlock)
    {
        isHitOP = isHit;
        isHitBlock = isBlock;
    }
}

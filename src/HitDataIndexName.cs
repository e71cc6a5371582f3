/// <summary>
/// Keys of a CharacterInfo's hitDataList; melee names are the string parameter of the animation
/// hit events.
/// </summary>
public enum HitDataIndexName
{
    ATK_COMBO_0,
    ATK_COMBO_1,
    ATK_COMBO_2,
    ATK_COMBO_3,
    DASH_ATK,
    SUPER_ATK_PUSH,
    SUPER_ATK,
    COUNTER,
    COUNTER_ATK,
    NORMAL_MOVE,
    ULTIMATE_MOVE_0,
    ULTIMATE_MOVE_1
}

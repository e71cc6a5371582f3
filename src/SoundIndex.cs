/// <summary>
/// Fighter sounds; a CharacterInfo's soundData maps each index to a clip.
/// </summary>
public enum SoundIndex
{
    None,
    JUMP,
    TELEPORT,
    COUNTER,
    TRANSFORM,
    KI_CHARGE_START,
    KI_CHARGE_LOOP,
    GROUND_SMASH,
    ATK_1,
    ATK_2,
    HIT_1,
    HIT_2,
    HIT_3,
    KI_BLAST,
    KI_BEAM_CHARGE,
    KI_BEAM,
    SUPER_PUSH,
    SUPER_ATK
}

/// <summary>
/// Animator state names of a fighter's controller (Resources/Animator).
/// </summary>
public class AnimationIndex
{
    /// <summary>
    /// Each value equals its constant's name and goes straight to Animator.Play through
    /// BaseCharacter.PlayAnimation, so renaming a controller state means renaming it here too.
    /// </summary>
    public const string PREPARE = "PREPARE";
    public const string INTRO = "INTRO";
    public const string SHOW_UP = "SHOW_UP";
    public const string IDLE = "IDLE";
    public const string MOVE = "MOVE";
    /// <summary>
    /// ATK_COMBO_0 to ATK_COMBO_3 number four states from 0, and the DASH_ATK_ names cover four
    /// directions: forward, back, up and down.
    /// </summary>
    public const string ATK_COMBO_0 = "ATK_COMBO_0";
    public const string ATK_COMBO_1 = "ATK_COMBO_1";
    public const string ATK_COMBO_2 = "ATK_COMBO_2";
    public const string ATK_COMBO_3 = "ATK_COMBO_3";
    public const string BLOCK = "BLOCK";
    public const string CHARGE = "CHARGE";
    public const string TRANSFORM = "TRANSFORM";
    public const string COUNTER_PREPARE = "COUNTER_PREPARE";
    public const string COUNTER = "COUNTER";
    public const string DASH = "DASH";
    public const string DASH_ATK_FORWARD = "DASH_ATK_FORWARD";
    public const string DASH_ATK_BACK = "DASH_ATK_BACK";
    public const string DASH_ATK_UP = "DASH_ATK_UP";
    public const string DASH_ATK_DOWN = "DASH_ATK_DOWN";
    public const string NORMAL_MOVE = "NORMAL_MOVE";
    public const string ULTIMATE_PREPARE = "ULTIMATE_PREPARE";
    public const string ULTIMATE_MOVE = "ULTIMATE_MOVE";
    public const string SUPER_PUSH = "SUPER_PUSH";
    public const string SUPER_ATK = "SUPER_ATK";
    /// <summary>
    /// HIT_NORMAL and HIT_HARD are two separate state names; which one plays is chosen by the code
    /// that calls PlayAnimation.
    /// </summary>
    public const string HIT_NORMAL = "HIT_NORMAL";
    public const string HIT_HARD = "HIT_HARD";
    public const string FALL = "FALL";
    public const string DEAD = "DEAD";
    public const string WIN = "WIN";
}

using UnityEngine;

/// <summary>
/// On the fighter's hitbox child (BoxCollider2D on the fighter's hitbox layer); skills and melee
/// checks reach the fighter through it.
/// </summary>
public class HitboxArea : MonoBehaviour
{
    public BaseCharacter parent;
}

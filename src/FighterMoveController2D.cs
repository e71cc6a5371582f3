using UnityEngine;

/// <summary>
/// Moves a fighter inside the bounds of the map (the MapInfo tagged "MAP"). Fighters fly: the
/// ground is only the lowest line they can reach.
/// </summary>
public class FighterMoveController2D : MonoBehaviour
{
    public float dashDistance = 50f;
    public float minGap = 40f;

    [HideInInspector] public Vector2 velocity;
    [HideInInspector] public bool becameGroundedThisFrame;

    Transform _trans;
    MapInfo _map;
    BaseCharacter _fighter;

    public bool isGrounded
    {
        get { return _trans.position.y <= _map.ground; }
    }

    void Awake()
    {
        _trans = transform;
        _fighter = GetComponent<BaseCharacter>();
        _map = GameObject.FindGameObjectWithTag("MAP").GetComponent<MapInfo>();
    }

    public void move(Vector2 delta)
    {
        bool wasGrounded = isGrounded;
        Vector3 position = _trans.position;
        Vector3 next = new Vector3(Mathf.Clamp(position.x + delta.x, _map.left, _map.right),
            Mathf.Clamp(position.y + delta.y, _map.ground, _map.sky), position.z);
        velocity = Time.deltaTime > 0f ? (Vector2)(next - position) / Time.deltaTime : Vector2.zero;
        _trans.position = next;
        becameGroundedThisFrame = !wasGrounded && isGrounded;
    }

    /// <summary>
    /// The attack lunge: like move, but it stops minGap short of the opponent instead of passing
    /// through.
    /// </summary>
    public void moveATK(Vector2 delta)
    {
        Vector2 toOpponent = _fighter._oppenent._trans.position - _trans.position;

        if (Vector2.Dot(delta, toOpponent) > 0f && delta.magnitude > toOpponent.magnitude - minGap)
        {
            delta = delta.normalized * Mathf.Max(0f, toOpponent.magnitude - minGap);
        }

        move(delta);
    }

    /// <summary>
    /// Offset from target where a dash lands: behind it, else in front, above or below, the first
    /// spot inside the map.
    /// </summary>
    public Vector2 CalDashPosition(Vector3 target)
    {
        float side = target.x >= _trans.position.x ? 1f : -1f;
        Vector2[] offsets =
        {
            new Vector2(side * dashDistance, 0f), new Vector2(-side * dashDistance, 0f),
            new Vector2(0f, dashDistance), new Vector2(0f, -dashDistance)
        };

        foreach (Vector2 offset in offsets)
        {
            float x = target.x + offset.x;
            float y = target.y + offset.y;

            if (x >= _map.left && x <= _map.right && y >= _map.ground && y <= _map.sky)
            {
                return offset;
            }
        }

        return Vector2.zero;
    }

    void LateUpdate()
    {
        becameGroundedThisFrame = false;
    }
}

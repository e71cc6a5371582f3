/*
 * Moves the object in world space each frame by moveDirection times speed per second. The
 * direction is not normalized, so its length also scales the speed.
 */
using UnityEngine;

public class AutoMoveFX : MonoBehaviour
{
    private Transform m_trans;

    public Vector3 moveDirection;
    public float speed;

    private void Start()
    {
        m_trans = transform;
    }

    private void Update()
    {
        m_trans.position += moveDirection * speed * Time.deltaTime;
    }
}

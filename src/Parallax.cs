/*
 * Scrolls the sprite's material texture sideways with x = Time.time * speed. For example, speed
 * 0.5 after 4 s gives an offset of 2. Reading renderer.material gives this object its own material
 * instance.
 */
using UnityEngine;

public class Parallax : MonoBehaviour
{
    private SpriteRenderer renderer;

    public float speed = 0.5f;

    private Vector2 offset = Vector2.zero;

    void Start()
    {
        renderer = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        offset.x = Time.time * speed;
        renderer.material.mainTextureOffset = offset;
    }
}

using UnityEngine;

public class ScrollTexture : MonoBehaviour
{
    private SpriteRenderer rend;

    public float scrollSpeed = 0.5f;

    // Use this for initialization
    void Start()
    {
        rend = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        // UV units per second. At 0.5, half the texture width passes each second.
        float offset = Time.time * scrollSpeed;
        rend.material.SetTextureOffset("_MainTex", new Vector2(offset, 0));
    }
}

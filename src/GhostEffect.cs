/*
 * Draws an afterimage trail behind a sprite. While active, it copies the current sprite into a
 * pooled ghost on the first frame and every third frame after that: spawn, then count down 2, 1,
 * 0. Each ghost is despawned by a coroutine 15 frames later, so about five exist at once, and
 * every frame the ghosts' alpha is graded from newest to oldest. Start must run before activation
 * because it fetches the shared pool.
 */
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

public class GhostEffect : MonoBehaviour
{
    public Transform ghostPrefabs;
    private SpawnPool effectPool;
    public SpriteRenderer spriteRenderer;

    private bool isActive = false;

    private Transform m_Trans;
    private float alpha;
    private int frameSpawm;

    /// <summary>
    /// Only a starting value. RunGhostFx replaces both color and alpha, and no ghost is drawn
    /// before it is called.
    /// </summary>
    private Color color = new Color(255f, 255f, 255f, 100f);
    private List<SpriteRenderer> ghostList = new List<SpriteRenderer>();

    private int destroyFrame = 15;

    void Start()
    {
        m_Trans = transform;
        effectPool = PoolManager.Pools[GameConfig.EFFECT_POOL_NAME];
        alpha = color.a;
    }

    public void SetSprSortingOrder(int order)
    {
        spriteRenderer.sortingOrder = order;
    }

    public void RunGhostFx(Color _color)
    {
        isActive = true;
        color = _color;
        alpha = color.a;
    }

    public void StopGhostFx()
    {
        // Stops spawning and recoloring. Existing ghosts keep their last alpha until their
        // coroutines despawn them.
        isActive = false;
    }

    void Update()
    {
        // While the game is paused, no ghosts spawn and none are recolored.
        if (Time.timeScale == 0)
        {
            return;
        }
        
        if (isActive)
        {
            if (frameSpawm <= 0)
            {
                SpawnTrailPart();
                frameSpawm = 2;
            }
            else
            {
                frameSpawm--;
            }

            //because color is being passed around and memory is not managed this way, initial color is set every frame
            float alphaInit = alpha;

            // The fade step per ghost. With alpha 0.6 and three ghosts the step is 0.2, so the
            // newest ghost (last in the list) gets 0.4, the next 0.2 and the oldest 0.
            float percentFade = alpha / ghostList.Count;

            for (int i = ghostList.Count - 1; i >= 0; i--)
            {
				alphaInit -= percentFade;
                color.a = alphaInit;
                ghostList[i].color = color;
            }
        }
    }

    void SpawnTrailPart()
    {
        Transform ghost = effectPool.Spawn(ghostPrefabs);
        
        ghost.position = spriteRenderer.transform.position;
        ghost.localScale = spriteRenderer.transform.localScale;
        ghost.rotation = spriteRenderer.transform.rotation;

        SpriteRenderer trailPartRenderer = ghost.GetComponent<SpriteRenderer>();
        
        trailPartRenderer.sprite = spriteRenderer.sprite;
        trailPartRenderer.sortingOrder = spriteRenderer.sortingOrder;

        // Facing is taken from this object's x scale. Scale itself is copied from the sprite's own
        // transform.
        if (m_Trans.localScale.x < 0)
        {
            trailPartRenderer.flipX = true;
        }
        else
        {
            trailPartRenderer.flipX = false;
        }

        ghostList.Add(trailPartRenderer);

        StartCoroutine(FadeTrailPart(trailPartRenderer));
    }

    IEnumerator FadeTrailPart(SpriteRenderer trailPartRenderer)
    {
        // Counts frames, not seconds, so a ghost's lifetime depends on frame rate.
        int wait = destroyFrame;
        while (wait > 0)
        {
            wait--;
            yield return null;
        }

        ghostList.Remove(trailPartRenderer);
        effectPool.Despawn(trailPartRenderer.transform);
    }
}

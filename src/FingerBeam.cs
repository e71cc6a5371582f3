/*
 * A beam that keeps growing forward from startPoint at moveSpeed per second. Each frame Move
 * lengthens it, places endPoint, resizes the box collider and stretches the middle sprite and its
 * texture. CheckHit then tests a box spanning the whole beam. StartSkill caches sprite widths and
 * components on the first call only, and on later pooled reuses it just clears the list of struck
 * hitboxes.
 */
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

public class FingerBeam : BaseSkill {
    public float height;
    public Transform startPoint;
    public Transform midPoint;
    public Transform endPoint;

    public float moveSpeed = 1f;
    private float midSprWidth;
    private float startSprWidth;
    private float endSprWidth;

    private Material currentMaterial;
    private float currentDistance;
    private float moveDirection = 1f;
    private BoxCollider2D boxCollider2D;
    private SpawnPool spawnPool;
    /// <summary>
    /// Instance IDs of the hitboxes already struck during the current shot. It stays null until the
    /// first StartSkill, and that null check doubles as the one-time setup flag.
    /// </summary>
    private List<int> hitedId;

    public override void StartSkill(BaseCharacter _owner) {
        base.StartSkill(_owner);

        if (hitedId == null) {
            hitedId = new List<int>();
            currentMaterial = midPoint.GetComponent<SpriteRenderer>().material;
            startSprWidth = startPoint.GetComponent<SpriteRenderer>().sprite.rect.size.x;
            midSprWidth = midPoint.GetComponent<SpriteRenderer>().sprite.rect.size.x;
            endSprWidth = endPoint.GetComponent<SpriteRenderer>().sprite.rect.size.x;
            boxCollider2D = GetComponent<BoxCollider2D>();
        }
        else {
            hitedId.Clear();
        }


        ResetSkill();
    }

    void ResetSkill() {
        // Facing comes from the sign of the x scale, so a mirrored beam grows toward the left.
        moveDirection = transform.localScale.x > 0 ? 1 : -1;
        // The beam starts at the full width of all three sprites, for example 32 + 64 + 32 = 160,
        // with the middle sprite at scale 1.
        currentDistance = startSprWidth + midSprWidth + endSprWidth;
        Vector3 direction = startPoint.right * moveDirection;
        endPoint.position = startPoint.position + direction * currentDistance;
        Vector2 size = boxCollider2D.size;
        size.x = currentDistance;
        boxCollider2D.size = size;
        size.y = 0;
        // The collider extends from the pivot, so its offset is half its length in x and zero in
        // y; a length of 160 gives an offset of (80, 0).
        size.x /= 2f;
        boxCollider2D.offset = size;
        Vector3 currentLocalScale = midPoint.localScale;
        currentLocalScale.x = 1;
        midPoint.localScale = currentLocalScale;
    }

    void OnSpawned(SpawnPool pool) {
        spawnPool = pool;
    }

    void Update() {
        Move();
        CheckHit();
    }

    void Move() {
        Vector3 direction = startPoint.right * moveDirection;
        currentDistance += moveSpeed * Time.deltaTime;
        endPoint.position = startPoint.position + direction * currentDistance;
        Vector2 size = boxCollider2D.size;
        size.x = currentDistance;
        boxCollider2D.size = size;
        size.y = 0;
        size.x /= 2f;
        boxCollider2D.offset = size;
        Vector3 currentLocalScale = midPoint.localScale;
        // The middle sprite covers whatever the end caps do not. With caps of 32, a middle of 64
        // and a length of 200, the scale is (200 - 32 - 32) / 64 = 2.125, and the texture is tiled
        // by the same factor.
        currentLocalScale.x = (currentDistance - startSprWidth - endSprWidth) / midSprWidth;
        midPoint.localScale = currentLocalScale;
        currentMaterial.mainTextureScale = new Vector2(currentLocalScale.x, 1);
    }

    /// <summary>
    /// Overlap test over the whole beam, like Kameha's; each fighter hitbox takes the
    /// ULTIMATE_MOVE_0 hit once per shot.
    /// </summary>
    void CheckHit() {
        Vector3 center = (startPoint.position + endPoint.position) / 2f;
        Vector2 boxSize = new Vector2(Vector3.Distance(startPoint.position, endPoint.position), height);
        // A zero-distance BoxCastAll acts as an overlap test with a box the length of the beam and
        // height tall, rotated by startPoint's z angle.
        RaycastHit2D[] hits = Physics2D.BoxCastAll(center, boxSize, startPoint.eulerAngles.z, Vector2.zero, 0, targetMask);

        for (int i = 0; i < hits.Length; i++) {
            HitboxArea hitBox = hits[i].collider.GetComponent<HitboxArea>();

            // Colliders without a HitboxArea are ignored.
            if (hitBox == null || hitedId.Contains(hitBox.GetInstanceID())) {
                continue;
            }

            hitedId.Add(hitBox.GetInstanceID());
            HitData hitData = owner.GetHitData(HitDataIndexName.ULTIMATE_MOVE_0);
            hitBox.parent.OnGetHit(hitData, hits[i].point);
            Transform tmpObj = owner.effectSpam.SpawnPrefab(hitData.hitFx);
            tmpObj.position = hits[i].point;
        }
    }

    void OnDrawGizmos() {
    }
}

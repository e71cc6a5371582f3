/*
 * A beam super move whose length changes by (currentSpeed - oppSpeed) every frame. It repeatedly
 * damages fighter hitboxes it covers, destroys ki blasts, and fights a push-back contest with an
 * opposing KI_BEAM. Outcomes reach the owner through owner.currentState.ReloadState with a
 * SuperSkillReloadParam. The beam reports as converging when it shrinks below its end caps, as
 * clashing when a beam contest starts, and as finished after the final hit, which also freezes
 * Update through isEndSkill. StartSkill must run on each spawn, because it resets every per-shot
 * counter and flag.
 */
using PathologicalGames;
using UnityEngine;

public class Kameha : BaseSkill {
    public float moveSpeed = 1f;
    public float height;
    public Transform startPoint;
    public Transform midPoint;
    public Transform endPoint;

    private Transform _mTrans;
    /// <summary>
    /// Growth rate in units per second. It is reset to moveSpeed on each StartSkill and raised by
    /// OwnerPushSpeed.
    /// </summary>
    private float currentSpeed;
    /// <summary>
    /// The push that the opposing beam applied since this beam's last Move. Move clears it after
    /// use, so the opponent has to renew it every frame.
    /// </summary>
    private float oppSpeed;
    private float moveDirection = 1f;
    private float midSprWidth;
    private float startSprWidth;
    private float endSprWidth;

    private float currentDistance;
    private SpriteRenderer midRenderer;
    private BoxCollider2D boxCollider2D;
    private SpawnPool spawnPool;

    private Vector2 offset = Vector2.zero;

    private HitData hitNormal;
    private HitData hitData;

    private float lastHitTime;
    /// <summary>
    /// hitCount and lastHitTime pace the normal hits. The count is shared by every target, not kept
    /// per hitbox.
    /// </summary>
    private int hitCount;
    /// <summary>
    /// isCheckHitKiBeam marks that the first beam contact has already been judged. canHitOp records
    /// whether that contact started a push contest.
    /// </summary>
    private bool isCheckHitKiBeam;
    private bool canHitOp;
    private bool isEndSkill;

    private Vector2 textureScale = Vector2.one;

    void Start() {
        _mTrans = transform;
    }

    public override void StartSkill(BaseCharacter _owner) {
        base.StartSkill(_owner);

        hitData = owner.GetHitData(HitDataIndexName.ULTIMATE_MOVE_0);
        hitNormal = owner.GetHitData(HitDataIndexName.ULTIMATE_MOVE_1);

        // A null collider means this is the first use of the instance, so components and sprite
        // widths are cached only once.
        if (boxCollider2D == null) {
            midRenderer = midPoint.GetComponent<SpriteRenderer>();
            startSprWidth = startPoint.GetComponent<SpriteRenderer>().sprite.rect.size.x / 2;
            midSprWidth = midPoint.GetComponent<SpriteRenderer>().sprite.rect.size.x / 2;
            endSprWidth = endPoint.GetComponent<SpriteRenderer>().sprite.rect.size.x / 2;
            boxCollider2D = GetComponent<BoxCollider2D>();
        }
        
        // Every per-shot value is reset here because a respawned instance keeps the values from
        // its last shot.
        currentSpeed = moveSpeed;
        oppSpeed = 0;
        lastHitTime = 0;
        hitCount = 0;
        isEndSkill = false;
        canHitOp = false;
        isCheckHitKiBeam = false;

        ResetSkill();
    }

    public override void OwnerPushSpeed(float speed) {
        // The additions accumulate for the rest of the shot, since currentSpeed only returns to
        // moveSpeed on the next StartSkill.
        currentSpeed += speed;
    }

    public override void OppenentPushSpeed(float speed) {
        oppSpeed = speed;
    }

    void ResetSkill() {
        moveDirection = transform.localScale.x > 0 ? 1 : -1;
        // The beam starts with only its two end caps and no visible middle length.
        currentDistance = startSprWidth + endSprWidth;
        Vector3 direction = startPoint.right * moveDirection;
        endPoint.position = startPoint.position + direction * currentDistance;
        Vector2 size = boxCollider2D.size;
        size.x = currentDistance;
        boxCollider2D.size = size;
        size.y = 0;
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
        if (isEndSkill) return;
        Move();
        CheckHit();
    }

    void Move() {
        Vector3 direction = startPoint.right * moveDirection;
        // In a clash where this beam runs at 300 and the other pushes with 250, the length grows
        // by 50 per second, while the other beam gets 250 - 300 and shrinks by 50 per second.
        currentDistance += (currentSpeed - oppSpeed) * Time.deltaTime;
        endPoint.position = startPoint.position + direction * currentDistance;
        Vector2 size = boxCollider2D.size;
        size.x = currentDistance;
        boxCollider2D.size = size;
        size.y = 0;
        size.x /= 2f;
        boxCollider2D.offset = size;
        Vector3 currentLocalScale = midPoint.localScale;
        currentLocalScale.x = (currentDistance - startSprWidth - endSprWidth) / midSprWidth;
        midPoint.localScale = currentLocalScale;
        textureScale.x = currentLocalScale.x;
        midRenderer.material.mainTextureScale = textureScale;
        // The middle texture scrolls by an offset of -5 per second of game time, so at t = 2 the
        // offset is -10.
        offset.x = (Time.time) * -5f;
        midRenderer.material.mainTextureOffset = offset;
        oppSpeed = 0;

        //check end skill;
        if (currentDistance < startSprWidth + endSprWidth) {
            SuperSkillReloadParam param = new SuperSkillReloadParam(isConvergent: true, isHasLoop: true, isCanChangeState: true);
            owner.currentState.ReloadState(param);
        }
    }

    void CheckHit() {
        Vector3 center = (startPoint.position + endPoint.position) / 2f;
        float dstStartToEnd = Vector3.Distance(startPoint.position, endPoint.position);
        Vector2 boxSize = new Vector2(dstStartToEnd, height);
        RaycastHit2D[] hits = Physics2D.BoxCastAll(center, boxSize, startPoint.eulerAngles.z, Vector2.zero, 0, targetMask);
        var hitLength = hits.Length;

        if (hitLength > 0) {
            for (int i = 0; i < hitLength; i++) {
                // The beam's own collider is also on the target mask and is skipped.
                if (hits[i].transform.Equals(_mTrans)) {
                    continue;
                }

                // Ki blasts caught in the beam are destroyed, and the loop goes on to the other
                // results.
                if (hits[i].collider.CompareTag("KI_BLAST")) {
                    hits[i].collider.GetComponent<BaseSkill>().GetDestroy();
                    continue;
                }

                if (hits[i].collider.CompareTag("KI_BEAM")) {
                    BaseSkill opSkill = hits[i].collider.GetComponent<BaseSkill>();

                    if (opSkill != null) {
                        // On later frames the push is applied again only if the first contact
                        // started a contest. The break then skips any hitbox checks for this
                        // frame.
                        if (isCheckHitKiBeam) {
                            if (canHitOp) {
                                opSkill.OppenentPushSpeed(currentSpeed);
                                break;
                            }
                        }
                        else {
                            // Only the first beam contact is judged. The contest starts only if
                            // both beams see a fighter hitbox ahead, and the owner's state reloads
                            // as looping without convergence.
                            isCheckHitKiBeam = true;

                            if (opSkill.CanHitOppenent() && CanHitOppenent()) {
                                canHitOp = true;
                                opSkill.OppenentPushSpeed(currentSpeed);
                                SuperSkillReloadParam param = new SuperSkillReloadParam(isConvergent: false, isHasLoop: true, isCanChangeState: false);
                                owner.currentState.ReloadState(param);
                                break;
                            }
                        }
                    }
                }

                // Colliders that did not start or continue a contest fall through to the hitbox
                // check, including KI_BEAM-tagged ones.
                HitboxArea hitBox = hits[i].collider.GetComponent<HitboxArea>();

                if (hitBox != null) {
                    // Normal hits are spaced more than 0.15 seconds apart, for example at t =
                    // 1.00, 1.16, 1.32, 1.48 and 1.64. After the fifth, the next contact deals the
                    // final hit straight away without the interval check.
                    if (hitCount < 5) {
                        if (Time.time - lastHitTime > 0.15f) {
                            hitCount++;
                            lastHitTime = Time.time;

                            hitBox.parent.OnGetHit(hitNormal, hits[i].point);
                            Transform tmpObj = owner.effectSpam.SpawnPrefab(hitNormal.hitFx);
                            tmpObj.position = hits[i].point;
                        }
                    }
                    else {
                        // The final hit stops Move and CheckHit from the next Update on, and it
                        // tells the owner's state that the beam has finished and converged.
                        isEndSkill = true;
                        hitBox.parent.OnGetHit(hitData, hits[i].point);
                        Transform tmpObj = owner.effectSpam.SpawnPrefab(hitData.hitFx);
                        tmpObj.position = hits[i].point;
                        SuperSkillReloadParam param = new SuperSkillReloadParam(isConvergent: true, isHasLoop: false, isCanChangeState: false);
                        owner.currentState.ReloadState(param);
                    }
                }
            }
        }
    }

    public override bool CanHitOppenent() {
        Vector3 direction = startPoint.right * moveDirection;
        Vector3 center = startPoint.position;
        // The box is 2000 long and centred 1000 ahead of startPoint, so it covers the 2000 units
        // in front of the beam. It reports true as soon as any non-projectile fighter hitbox lies
        // inside.
        Vector3 end = center + direction * 1000f;
        Vector2 boxSize = new Vector2(2000f, height);
        RaycastHit2D[] hits = Physics2D.BoxCastAll(end, boxSize, startPoint.eulerAngles.z, Vector2.zero, 0, targetMask);
        int hitLength = hits.Length;

        if (hitLength > 0) {
            for (int i = 0; i < hitLength; i++) {
                if (hits[i].transform.Equals(_mTrans)) {
                    continue;
                }

                if (hits[i].collider.CompareTag("KI_BLAST")) {
                    continue;
                }

                if (hits[i].collider.CompareTag("KI_BEAM")) {
                    continue;
                }

                HitboxArea hitBox = hits[i].collider.GetComponent<HitboxArea>();

                if (hitBox != null) {
                    return true;
                }
            }
        }

        return false;
    }
}

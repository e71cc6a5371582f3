/*
 * Pooled counter projectile that flies along its right axis at moveSpeed and despawns itself after
 * lifeTime unless it hits something first. Each frame it raycasts over the step it is about to
 * take. A KI_BLAST-tagged target is destroyed, a fighter hitbox takes COUNTER_ATK hit data, and
 * any hit despawns the shot. The hit effect appears from OnDespawned only when hasHit is set, so a
 * shot that times out leaves no effect.
 */
using PathologicalGames;
using UnityEngine;

public class CounterKi : BaseSkill {
    public float moveSpeed = 500f;
    public float lifeTime = 5f;

    private Transform _mTrans;

    private void Start() {
        _mTrans = transform;
    }

    bool hasHit;
    private HitData hitData;

    public override void StartSkill(BaseCharacter owner_) {
        base.StartSkill(owner_);
        hitData = owner.GetHitData(HitDataIndexName.COUNTER_ATK);
    }

    void OnSpawned(SpawnPool pool) {
        // Pooled instances keep their field values between uses, so hasHit has to be cleared on
        // every spawn.
        hasHit = false;
        pool.Despawn(transform, lifeTime);
    }

    void OnDespawned(SpawnPool pool) {
        if (hasHit) {
            Transform tmpObj = owner.effectSpam.SpawnPrefab(hitData.hitFx);
            tmpObj.position = _mTrans.position;
        }
    }

    public override void GetDestroy() {
        owner.effectSpam.DespawnPrefab(transform);
    }

    void Update() {
        Vector3 move = _mTrans.right * moveSpeed * Time.deltaTime;
        CheckHit(move);
        _mTrans.position += move;
    }

    void CheckHit(Vector2 move) {
        // The ray covers exactly this frame's step (for example 500 × 0.02 = 10 units) and runs
        // before the move, so a fast shot cannot pass through a thin collider between frames.
        RaycastHit2D hit = Physics2D.Raycast(_mTrans.position, _mTrans.right, move.magnitude, targetMask);

        if (hit) {
            hasHit = true;

            if (hit.collider.CompareTag("KI_BLAST")) {
                hit.collider.GetComponent<BaseSkill>().GetDestroy();
                owner.effectSpam.DespawnPrefab(_mTrans);
            }
            else {
                HitboxArea hitBox = hit.collider.GetComponent<HitboxArea>();

                if (hitBox != null) {
                    hitBox.parent.OnGetHit(hitData, _mTrans.position);
                }

                owner.effectSpam.DespawnPrefab(_mTrans);
            }
        }
    }
}

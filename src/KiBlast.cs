/*
 * Pooled ki blast projectile that moves along its right axis at moveSpeed and despawns itself
 * after lifeTime unless it hits something. Each frame a raycast over the coming step decides the
 * outcome. A KI_BLAST-tagged target is destroyed along with this shot, and a fighter hitbox takes
 * NORMAL_MOVE hit data. The hit effect spawns in OnDespawned only after a real hit, so expiry is
 * silent.
 */
using PathologicalGames;
using UnityEngine;

public class KiBlast : BaseSkill {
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
        hitData = owner.GetHitData(HitDataIndexName.NORMAL_MOVE);
    }

    void OnSpawned(SpawnPool pool) {
        // The flag is reset on every spawn because a reused instance still holds its value from
        // the previous shot.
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
        // The cast runs before the position update and spans only this frame's step, so a fast
        // shot cannot skip over a collider.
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

                // Any collider on the mask ends the shot, even one without a HitboxArea.
                owner.effectSpam.DespawnPrefab(_mTrans);
            }
        }
    }
}

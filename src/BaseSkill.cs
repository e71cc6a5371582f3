/*
 * Base class for skill objects. StartSkill stores the owner and sets targetMask to this object's
 * layer plus the owner's opMask. The other hooks do nothing, and CanHitOppenent returns false
 * unless a subclass overrides it.
 */
using UnityEngine;

public class BaseSkill : MonoBehaviour {
    public LayerMask targetMask;

    protected BaseCharacter owner;

    public virtual void StartSkill(BaseCharacter owner_) {
        owner = owner_;
        targetMask = 1 << gameObject.layer;
        targetMask |= owner.opMask;
    }

    public virtual void OwnerPushSpeed(float speed) {
    }

    public virtual void OppenentPushSpeed(float speed) {
    }

    public virtual bool CanHitOppenent() {
        return false;
    }

    public virtual void GetDestroy() {
    }
}

using System;
using UnityEngine;

/// <summary>
/// What PlayerControl and NpcControl share: parts, stats kept in range and shown on the hub,
/// power levels, hit data and the animation event that lands a melee hit.
/// </summary>
public class BaseCharacter : MonoBehaviour
{
    [HideInInspector] public Transform _trans;
    [HideInInspector] public Transform bodyTrans;
    protected Transform tmpTrans;

    [HideInInspector] public BaseCharacter _oppenent;
    [HideInInspector] public Hub hub;

    [HideInInspector] public FighterEffectSpam effectSpam;
    [HideInInspector] public AudioHandle audioHandle;
    [HideInInspector] public GhostEffect ghostEffect;
    [HideInInspector] public Animator animator;
    [HideInInspector] public FighterMoveController2D moveHandler;

    public BasicState currentState;

    /// <summary>
    /// The opponent's hitbox layer; melee checks and skills hit it.
    /// </summary>
    public LayerMask opMask;

    /// <summary>
    /// How far in front of the fighter's centre a melee hit reaches, and how high.
    /// </summary>
    public float atkRange = 60f;
    public float atkHeight = 60f;

    protected CharacterInfo[] levelPowerInfo;
    [HideInInspector] public int currentPowerLevel;

    [HideInInspector] public int def;
    [HideInInspector] public float maxKI;
    [HideInInspector] public int maxHP;
    float _ki;
    int _hp;

    [HideInInspector] public bool trainingMode;
    protected bool _isDead;

    [HideInInspector] public bool isFacingRight;
    [HideInInspector] public bool canCounterAtk;
    // Nothing turns it off: a fighter can always be dash-attacked.
    [HideInInspector] public bool canBeDashAtk = true;
    [HideInInspector] public HitDataIndexName currentHitDataIndex;

    public bool isTraining
    {
        get { return trainingMode; }
    }

    public bool isDead
    {
        get { return _isDead; }
    }

    /// <summary>
    /// Nothing sets a pause flag; the fighter counts as paused while PauseView stops time.
    /// </summary>
    protected bool _isPause
    {
        get { return Time.timeScale == 0f; }
    }

    public StateID stateID
    {
        get { return currentState.ID; }
    }

    public CharacterInfo currentPowerData
    {
        get { return levelPowerInfo[currentPowerLevel]; }
    }

    public CharacterInfo previousPowerData
    {
        get { return levelPowerInfo[currentPowerLevel - 1]; }
    }

    public bool isMaxPowerLevel
    {
        get { return currentPowerLevel >= levelPowerInfo.Length - 1; }
    }

    public float KI
    {
        get { return _ki; }
        set
        {
            _ki = Mathf.Clamp(value, 0f, maxKI);
            hub.SetKI(_ki, maxKI);
        }
    }

    /// <summary>
    /// Reaching 0 calls OnDead, once.
    /// </summary>
    public int HP
    {
        get { return _hp; }
        set
        {
            _hp = Mathf.Clamp(value, 0, maxHP);
            hub.SetHP(_hp, maxHP);

            if (_hp == 0 && !_isDead)
            {
                OnDead();
            }
        }
    }

    public virtual void InitFighter(CharacterInfo[] _lvPowerInfo)
    {
    }

    public virtual void StartFight()
    {
    }

    public virtual void hitOpponent(Vector3 position)
    {
    }

    public virtual void OnGetHit(HitData hit, Vector3 position)
    {
    }

    public virtual void OnWin()
    {
    }

    public virtual void OnDead()
    {
        _isDead = true;
    }

    public virtual void OnPause()
    {
    }

    public virtual void OnResume()
    {
    }

    public virtual void AlertAI(StateID stateID)
    {
    }

    public virtual void AlertUltimateMove()
    {
    }

    public HitData GetHitData(HitDataIndexName index)
    {
        return Array.Find(currentPowerData.hitDataList, h => h.index == index);
    }

    public void PlaySound(SoundIndex index)
    {
        audioHandle.PlaySound(index);
    }

    public void PlayAnimation(string animationName)
    {
        animator.Play(animationName);
    }

    /// <summary>
    /// Animation event of a melee attack (its parameter names the hit data): lands the hit when the
    /// opponent's hitbox overlaps the atkRange x atkHeight box in front of the body.
    /// </summary>
    public void AttackHit(string hitName)
    {
        currentHitDataIndex = (HitDataIndexName)Enum.Parse(typeof(HitDataIndexName), hitName);
        Vector2 direction = bodyTrans.right * bodyTrans.localScale.x;
        Vector2 center = (Vector2)_trans.position + direction * (atkRange / 2f);
        RaycastHit2D[] hits = Physics2D.BoxCastAll(center, new Vector2(atkRange, atkHeight), bodyTrans.eulerAngles.z, Vector2.zero, 0, opMask);

        if (hits.Length > 0)
        {
            hitOpponent(hits[0].point);
        }
    }
}

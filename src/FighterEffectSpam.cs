/*
 * Spawns and tracks one fighter's visual effects from the shared effect pool. Init must run first:
 * it picks the fighter's first child as the anchor, adds a "SpamEffPoint" helper child under it
 * for converting local offsets to world positions, and registers a prefab pool per effect. Spawn
 * methods take instances from the pool and place them with one of two helpers:
 * CalculatorSpawnPosition applies the offset in the anchor's local space, and
 * CalculatorWorldSpawnPosition adds it in world space. Both aura methods share the objectSpawn
 * list, so hiding either one despawns everything either has shown. ActiveSuperAuraFX bypasses the
 * pool and parents its effect to the anchor.
 */
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using DG.Tweening;

[System.Serializable]
public class FighterEffectItem
{
    public Transform prefab;
    public Vector3 offset;
}

public class FighterEffectSpam : MonoBehaviour
{
    private Transform _trans;
    private Transform _tmpTrans;
    
    private AudioHandle audioHandle;

    [Header("Shost Prefabs Object")]
    public Transform ghostPrefab;
        
    [Header("Aura Prefabs Object")]
    public FighterEffectItem auraPrefab;
    public FighterEffectItem chargeKiGround1Prefab;
    public FighterEffectItem chargeKiGround2Prefab;
    
    [Header("Tranform Aura Prefabs Object")]
    public FighterEffectItem tranformAuraPrefab;
    
    [Header("Super Aura Object")] 
    public FighterEffectItem superAuraFx;

    [Header("Move Prefabs Object")]
    public FighterEffectItem jumpFXPrefab;
    public FighterEffectItem moveFXPrefab;
    public FighterEffectItem smokeFXPrefab;
    
    [Header("Hit Prefabs Object")]
    public FighterEffectItem groundSmash;
    public FighterEffectItem blockFxPrefab;

    private SpawnPool effectPool;

    private List<Transform> objectSpawn;

    public void Init()
    {
        // Holds aura instances until a hide call despawns them.
        objectSpawn = new List<Transform>();
        
        audioHandle = GetComponent<AudioHandle>();

        // Requires at least one child. All positions are measured from this child, not from the
        // root.
        _trans = transform.GetChild(0);
        
        GameObject point = new GameObject("SpamEffPoint");
        point.transform.SetParent(_trans);
        point.transform.localPosition = Vector3.zero;
        point.transform.localScale = Vector3.one;
        _tmpTrans = point.transform;

        // The pool is shared across fighters and looked up by name, so the scene must create it
        // before Init runs.
        effectPool = PoolManager.Pools[GameConfig.EFFECT_POOL_NAME];
        
        // The ghost trail spawns every few frames and so gets the largest preload, 10 instances.
        AddPoolPrefab(ghostPrefab, 10, 30);
        AddPoolPrefab(auraPrefab.prefab);
        AddPoolPrefab(tranformAuraPrefab.prefab);
        AddPoolPrefab(chargeKiGround1Prefab.prefab);
        AddPoolPrefab(chargeKiGround2Prefab.prefab);
        AddPoolPrefab(jumpFXPrefab.prefab, 1, 5);
        AddPoolPrefab(smokeFXPrefab.prefab, 1, 20);
        AddPoolPrefab(moveFXPrefab.prefab, 1, 20);
        AddPoolPrefab(groundSmash.prefab);
        AddPoolPrefab(blockFxPrefab.prefab, 1, 10);
    }
    
    // new vfx attack add hear
    public void AddNewPrefab(Transform prefab, int preloadAmount = 1, int limitAmount = 1)
    {
        AddPoolPrefab(prefab, preloadAmount, limitAmount);
    }

    private void AddPoolPrefab(Transform prefab, int preloadAmount = 1, int limitAmount = 1)
    {
        // Pools are keyed by prefab name, so registering a name twice, for example when a second
        // fighter uses the same effect, keeps the first pool and its preload amount.
        if (!effectPool.prefabPools.ContainsKey(prefab.name))
        {
            PrefabPool cacheEffect = new PrefabPool(prefab);
            cacheEffect.preloadAmount = preloadAmount;
            // Despawned instances are kept for reuse rather than culled.
            cacheEffect.cullDespawned = false;

            effectPool.CreatePrefabPool(cacheEffect);
        }
    }

    public Transform SpawnPrefab(Transform prefab)
    {
        return effectPool.Spawn(prefab);
    }

    public void DespawnPrefab(Transform prefab)
    {
        effectPool.Despawn(prefab);
    }

    public void Despawn(Transform prefab, float time)
    {
        effectPool.Despawn(prefab, time);
    }
    
    public void DespawnPrefabs(List<Transform> prefabs)
    {
        int length = prefabs.Count;
        for (int i = 0; i < length; i++)
        {
            effectPool.Despawn(prefabs[i]);
        }
    }

    public void ShowAuraTranform(bool isShow, Color auraColor)
    {
        if (isShow)
        {
            Transform auraTranform = effectPool.Spawn(tranformAuraPrefab.prefab);
            auraTranform.GetComponent<SpriteRenderer>().color = auraColor;
            auraTranform.position = CalculatorWorldSpawnPosition(tranformAuraPrefab.offset);
            
            // Tracked so that a later ShowAuraTranform(false) or ShowAura(false) can despawn it.
            objectSpawn.Add(auraTranform);
        }
        else
        {
            // Despawns every tracked instance, including any charge auras added by ShowAura, then
            // empties the list.
            int length = objectSpawn.Count;
            for (int i = 0; i < length; i++)
            {
                effectPool.Despawn(objectSpawn[i]);
            }
            
            objectSpawn.Clear();
        }
    }

    public void ShowAura(bool isShow, bool isOnGround, Color auraColor)
    {
        if (isShow)
        {
            // Starts a one-shot charge sound plus a loop. Hiding the aura stops only the loop.
            audioHandle.PlaySound(SoundIndex.KI_CHARGE_START);
            audioHandle.PlaySound(SoundIndex.KI_CHARGE_LOOP);

            Transform auraChargeEnergy = effectPool.Spawn(auraPrefab.prefab);
            auraChargeEnergy.GetComponent<SpriteRenderer>().color = auraColor;
            auraChargeEnergy.position = CalculatorWorldSpawnPosition(auraPrefab.offset);
            
            objectSpawn.Add(auraChargeEnergy);
            
            // The ground decals use the local-offset helper, so they follow the anchor's scale and
            // rotation.
            if (isOnGround)
            {
                Transform aura1 = effectPool.Spawn(chargeKiGround1Prefab.prefab);
                aura1.position = CalculatorSpawnPosition(chargeKiGround1Prefab.offset);
                
                objectSpawn.Add(aura1);
			
                Transform aura2 = effectPool.Spawn(chargeKiGround2Prefab.prefab);
                aura2.position = CalculatorSpawnPosition(chargeKiGround2Prefab.offset);
                
                objectSpawn.Add(aura2);
            }
        }
        else
        {
            // The loop fades out over 0.4 s instead of cutting off.
            audioHandle.StopSoundSmooth(SoundIndex.KI_CHARGE_LOOP);
            
            int length = objectSpawn.Count;
            for (int i = 0; i < length; i++)
            {
                effectPool.Despawn(objectSpawn[i]);
            }

            objectSpawn.Clear();
        }
    }

    public void SpawnJumpFX()
    {
        audioHandle.PlaySound(SoundIndex.JUMP);
        
        Transform smokeJump = effectPool.Spawn(jumpFXPrefab.prefab);
        smokeJump.position = CalculatorSpawnPosition(jumpFXPrefab.offset);
    }

    public void SpawnMoveFX(bool isFlip)
    {
        Transform dashSmoke = effectPool.Spawn(moveFXPrefab.prefab);
        dashSmoke.position = CalculatorSpawnPosition(moveFXPrefab.offset);
        // Mirrors the smoke to match the facing direction the caller passes in.
        dashSmoke.GetComponent<SpriteRenderer>().flipX = isFlip;
    }

    public void SpawnSmokeFX()
    {
        Transform smoke = effectPool.Spawn(smokeFXPrefab.prefab);
        smoke.position = CalculatorSpawnPosition(smokeFXPrefab.offset);
    }

    public void SpawnGroundSmashFX()
    {
        Transform groundSmash = effectPool.Spawn(this.groundSmash.prefab);
        groundSmash.position = CalculatorWorldSpawnPosition(this.groundSmash.offset);
    }
    
    /// <summary>
    /// Takes an absolute world position. No offset is applied.
    /// </summary>
    public void SpawnBlockFX(Vector3 position)
    {
        Transform blockFX = effectPool.Spawn(blockFxPrefab.prefab);
        blockFX.position = position;
    }

    public void ActiveSuperAuraFX()
    {
        GameObject spawnFx = Instantiate(superAuraFx.prefab.gameObject);
        // The return value is ignored. The call is made to move _tmpTrans, whose position and
        // rotation are copied next.
        CalculatorSpawnPosition(superAuraFx.offset);
        
        spawnFx.transform.position = _tmpTrans.position;
        spawnFx.transform.rotation = _tmpTrans.rotation;
        
        // Parented so it follows the fighter. It is not pooled, so no despawn method here removes
        // it.
        spawnFx.transform.SetParent(_trans);
    }

    public Vector3 CalculatorSpawnPosition(Vector3 offset)
    {
        // Moves the helper child and reads its world position. For example, if the anchor has
        // scale (-1,1,1) and no rotation, offset (0.5,0,0) lands 0.5 to its left, while the world
        // helper would put it 0.5 to its right.
        _tmpTrans.localPosition = offset;
        return _tmpTrans.position;
    }
    
    public Vector3 CalculatorWorldSpawnPosition(Vector3 offset)
    {
        return _trans.position + offset;
    }
}

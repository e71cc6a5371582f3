// Stand-in for the PoolManager library (PathologicalGames): PoolManager.Pools, SpawnPool and PrefabPool (plain replacement written for this project; not PoolManager's code).
// A SpawnPool keeps instances of its prefabs under its own transform: Spawn reuses a despawned one or makes a new one,
// activates it and sends it OnSpawned(pool); Despawn sends OnDespawned(pool), deactivates it and keeps it for reuse.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    /// <summary>The live pools by pool name.</summary>
    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        public SpawnPool this[string poolName] =>
            pools.TryGetValue(poolName, out SpawnPool pool) ? pool : throw new KeyNotFoundException($"PoolManager: no SpawnPool named '{poolName}'.");

        internal void Add(SpawnPool pool)
        {
            if (pools.ContainsKey(pool.poolName)) Debug.LogWarning($"PoolManager: a second SpawnPool named '{pool.poolName}' replaces the first.");
            pools[pool.poolName] = pool;
        }

        internal void Remove(SpawnPool pool)
        {
            if (pools.TryGetValue(pool.poolName, out SpawnPool p) && ReferenceEquals(p, pool)) pools.Remove(pool.poolName);
        }

        internal void Clear() => pools.Clear();
    }

    /// <summary>The instances of one prefab in a pool.</summary>
    public class PrefabPool
    {
        public Transform prefab;
        /// <summary>Inactive instances made when the pool is created.</summary>
        public int preloadAmount = 1;
        /// <summary>When true, despawned instances beyond preloadAmount are destroyed instead of kept.</summary>
        public bool cullDespawned;

        internal readonly List<Transform> spawned = new List<Transform>(), despawned = new List<Transform>();

        public PrefabPool(Transform prefab) { this.prefab = prefab; }
    }

    public sealed class SpawnPool : MonoBehaviour
    {
        /// <summary>Empty: the GameObject's name less a trailing "Pool".</summary>
        public string poolName = "";

        /// <summary>By prefab name.</summary>
        [NonSerialized] public Dictionary<string, PrefabPool> prefabPools = new Dictionary<string, PrefabPool>();

        [NonSerialized] readonly Dictionary<Transform, int> spawnCount = new Dictionary<Transform, int>(ReferenceEqualityComparer.Instance);

        void Awake()
        {
            if (string.IsNullOrEmpty(poolName))
            {
                poolName = gameObject.name.Replace("(Clone)", "");
                if (poolName.EndsWith("Pool")) poolName = poolName.Substring(0, poolName.Length - 4);
            }
            PoolManager.Pools.Add(this);
        }

        void OnDestroy() => PoolManager.Pools.Remove(this);

        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            string key = prefabPool.prefab.name;
            if (prefabPools.ContainsKey(key))
            {
                Debug.LogWarning($"SpawnPool {poolName}: a prefab pool for '{key}' already exists.");
                return;
            }
            prefabPools[key] = prefabPool;
            for (int i = 0; i < prefabPool.preloadAmount; i++) prefabPool.despawned.Add(NewInstance(prefabPool));
        }

        public Transform Spawn(string prefabName)
        {
            if (!prefabPools.TryGetValue(prefabName, out PrefabPool pp))
                throw new ArgumentException($"SpawnPool {poolName}: no prefab named '{prefabName}'.");
            return Spawn(pp);
        }

        /// <summary>A prefab the pool does not know yet gets its own prefab pool (a same-named one is shared).</summary>
        public Transform Spawn(Transform prefab)
        {
            PrefabPool pp = prefabPools.Values.FirstOrDefault(p => ReferenceEquals(p.prefab, prefab));
            if (pp == null && !prefabPools.TryGetValue(prefab.name, out pp))
            {
                pp = new PrefabPool(prefab) { preloadAmount = 0 };
                CreatePrefabPool(pp);
            }
            return Spawn(pp);
        }

        Transform Spawn(PrefabPool pp)
        {
            pp.despawned.RemoveAll(t => t == null);
            Transform inst;
            if (pp.despawned.Count > 0)
            {
                inst = pp.despawned[0];
                pp.despawned.RemoveAt(0);
            }
            else inst = NewInstance(pp);
            pp.spawned.Add(inst);
            spawnCount[inst] = spawnCount.TryGetValue(inst, out int n) ? n + 1 : 1;
            inst.SetParent(transform, false);
            inst.localPosition = pp.prefab.localPosition;
            inst.localRotation = pp.prefab.localRotation;
            inst.localScale = pp.prefab.localScale;
            inst.gameObject.SetActive(true);
            inst.gameObject.SendMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
            return inst;
        }

        Transform NewInstance(PrefabPool pp) => (Transform)Clone(pp.prefab, transform, inactiveRoot: true);

        public bool IsSpawned(Transform instance) => Owner(instance) != null;

        PrefabPool Owner(Transform instance) =>
            prefabPools.Values.FirstOrDefault(p => p.spawned.Any(t => ReferenceEquals(t, instance)));

        public void Despawn(Transform instance)
        {
            PrefabPool pp = Owner(instance);
            if (pp == null || instance == null)
            {
                Debug.LogWarning($"SpawnPool {poolName}: {(instance == null ? "a destroyed object" : instance.name)} is not spawned here.");
                return;
            }
            pp.spawned.RemoveAll(t => ReferenceEquals(t, instance));
            instance.gameObject.SendMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
            instance.SetParent(transform, false);
            instance.gameObject.SetActive(false);
            if (pp.cullDespawned && pp.despawned.Count >= pp.preloadAmount) Destroy(instance.gameObject);
            else pp.despawned.Add(instance);
        }

        /// <summary>Despawns after that many seconds of game time, unless it was despawned (and maybe spawned again) meanwhile.</summary>
        public void Despawn(Transform instance, float seconds)
        {
            if (!IsSpawned(instance))
            {
                Despawn(instance);
                return;
            }
            StartCoroutine(DespawnLater(instance, seconds, spawnCount[instance]));
        }

        IEnumerator DespawnLater(Transform instance, float seconds, int count)
        {
            yield return new WaitForSeconds(seconds);
            if (instance != null && IsSpawned(instance) && spawnCount[instance] == count) Despawn(instance);
        }
    }
}

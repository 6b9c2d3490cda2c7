// Stand-in for PathologicalGames PoolManager: named spawn pools that reuse despawned instances of their prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        /// <summary>The pools of the scene by name (each SpawnPool adds itself when it wakes).</summary>
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();

        static PoolManager() => Engine.OnReset += () => Pools.Clear();
    }

    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        public SpawnPool this[string key]
        {
            get
            {
                if (pools.TryGetValue(key, out var pool)) return pool;
                throw new KeyNotFoundException(string.Format("A Pool with the name '{0}' not found. \nPools={1}", key, string.Join(", ", pools.Keys)));
            }
        }

        internal void Add(SpawnPool pool)
        {
            if (pools.ContainsKey(pool.poolName)) { Debug.LogError(string.Format("A pool with the name '{0}' already exists. This should only happen if a SpawnPool with this name is added to a scene twice.", pool.poolName)); return; }
            pools.Add(pool.poolName, pool);
        }

        internal void Remove(SpawnPool pool)
        {
            if (pools.TryGetValue(pool.poolName, out var p) && ReferenceEquals(p, pool)) pools.Remove(pool.poolName);
        }

        internal void Clear() => pools.Clear();
    }

    /// <summary>The instances of one prefab: those out in the scene and those waiting, inactive, to be reused.</summary>
    [Serializable]
    public class PrefabPool
    {
        public Transform prefab;
        [NonSerialized] internal readonly List<Transform> spawned = new List<Transform>();
        [NonSerialized] internal readonly List<Transform> despawned = new List<Transform>();
        [NonSerialized] internal SpawnPool spawnPool;
    }

    /// <summary>
    /// A pool of instances under this object. Its prefabs are those of _perPrefabPoolOptions; a name it does not
    /// hold is read from the prefab description Resources/&lt;prefabsPath&gt;/&lt;name&gt; and, when there is
    /// none, stands as a blank placeholder prefab of that name. Spawned instances are active and get OnSpawned;
    /// despawned ones get OnDespawned, go inactive and wait under the pool for reuse.
    /// </summary>
    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";
        /// <summary>Stand-in: the Resources folder holding the descriptions of the pool's prefabs.</summary>
        public string prefabsPath = "";
        public bool dontReparent;
        public List<PrefabPool> _perPrefabPoolOptions = new List<PrefabPool>();

        [NonSerialized] readonly Dictionary<string, PrefabPool> prefabPools = new Dictionary<string, PrefabPool>();
        [NonSerialized] bool registered;

        Transform group => transform;

        void Awake()
        {
            if (string.IsNullOrEmpty(poolName)) poolName = group.name.Replace("Pool", "").Replace("(Clone)", "");
            foreach (var pp in _perPrefabPoolOptions)
                if (pp != null && pp.prefab != null && !prefabPools.ContainsKey(pp.prefab.name)) { pp.spawnPool = this; prefabPools[pp.prefab.name] = pp; }
            PoolManager.Pools.Add(this);
            registered = true;
        }

        void OnDestroy()
        {
            if (registered) PoolManager.Pools.Remove(this);
        }

        PrefabPool PoolOf(string prefabName)
        {
            if (prefabPools.TryGetValue(prefabName, out var pp)) return pp;
            var prefab = Resources.Load<GameObject>((string.IsNullOrEmpty(prefabsPath) ? "" : prefabsPath.TrimEnd('/') + "/") + prefabName);
            if (prefab == null)
                prefab = new GameObject(prefabName, true) { isPlaceholder = true };   // an asset: not in the scene
            pp = new PrefabPool { prefab = prefab.transform, spawnPool = this };
            prefabPools[prefabName] = pp;
            return pp;
        }

        public Transform Spawn(string prefabName) => Spawn(prefabName, null);

        /// <summary>An active instance of the named prefab, under parent (or under the pool).</summary>
        public Transform Spawn(string prefabName, Transform parent)
        {
            var pp = PoolOf(prefabName);
            Transform inst = null;
            while (pp.despawned.Count > 0 && inst == null)
            {
                inst = pp.despawned[0];
                pp.despawned.RemoveAt(0);
            }
            if (inst == null)
            {
                inst = Instantiate(pp.prefab, pp.prefab.position, pp.prefab.rotation);
                inst.name = pp.prefab.name + (pp.spawned.Count + pp.despawned.Count + 1).ToString("000");
            }
            else
            {
                inst.position = pp.prefab.position;
                inst.rotation = pp.prefab.rotation;
            }
            if (parent != null) inst.SetParent(parent);
            else if (!dontReparent && inst.parent != group) inst.SetParent(group);
            pp.spawned.Add(inst);
            inst.gameObject.SetActive(true);
            inst.gameObject.BroadcastMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
            return inst;
        }

        /// <summary>Takes the instance back: OnDespawned, inactive, under the pool, ready for reuse.</summary>
        public void Despawn(Transform instance)
        {
            foreach (var pp in prefabPools.Values)
            {
                if (pp.spawned.Contains(instance))
                {
                    pp.spawned.Remove(instance);
                    pp.despawned.Add(instance);
                    instance.gameObject.BroadcastMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
                    instance.gameObject.SetActive(false);
                    if (!dontReparent && instance.parent != group) instance.SetParent(group);
                    return;
                }
                if (pp.despawned.Contains(instance))
                {
                    Debug.LogError(string.Format("SpawnPool {0}: {1} has already been despawned. You cannot despawn something more than once!", poolName, instance.name));
                    return;
                }
            }
            Debug.LogError(string.Format("SpawnPool {0}: {1} not found in SpawnPool", poolName, instance.name));
        }

        /// <summary>Despawns the instance after the seconds (unless it was switched off meanwhile).</summary>
        public void Despawn(Transform instance, float seconds) => StartCoroutine(DoDespawnAfterSeconds(instance, seconds));

        IEnumerator DoDespawnAfterSeconds(Transform instance, float seconds)
        {
            var go = instance.gameObject;
            while (seconds > 0)
            {
                yield return null;
                if (go == null || !go.activeInHierarchy) yield break;
                seconds -= Time.deltaTime;
            }
            Despawn(instance);
        }
    }
}

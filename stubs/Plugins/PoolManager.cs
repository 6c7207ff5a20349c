// Stand-in for the pool asset (PathologicalGames.PoolManager, SpawnPool): named pools that hand
// out copies of a prefab and take them back, reusing the ones given back. Spawned copies get the
// OnSpawned message, despawned ones OnDespawned before they are switched off.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> m_pools = new Dictionary<string, SpawnPool>();

        public SpawnPool this[string poolName] { get { return m_pools[poolName]; } }

        public bool ContainsKey(string poolName) { return m_pools.ContainsKey(poolName); }

        /// <summary>A new pool of that name, on a new object named poolName + "Pool".</summary>
        public SpawnPool Create(string poolName)
        {
            GameObject go = new GameObject(poolName + "Pool");
            SpawnPool pool = go.AddComponent<SpawnPool>();
            pool.poolName = poolName;
            m_pools[poolName] = pool;
            return pool;
        }

        internal void Remove(SpawnPool pool)
        {
            SpawnPool known;
            if (pool.poolName != null && m_pools.TryGetValue(pool.poolName, out known) && known == pool) m_pools.Remove(pool.poolName);
        }
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";

        readonly HashSet<Transform> m_spawned = new HashSet<Transform>();
        readonly Dictionary<Transform, Transform> m_prefabOf = new Dictionary<Transform, Transform>();
        readonly Dictionary<Transform, List<Transform>> m_despawned = new Dictionary<Transform, List<Transform>>();

        /// <summary>A copy of the prefab under the pool, active: one given back earlier when there is one.</summary>
        public Transform Spawn(Transform prefab)
        {
            Transform inst = null;
            List<Transform> free;
            if (m_despawned.TryGetValue(prefab, out free))
            {
                while (free.Count > 0 && inst == null)
                {
                    inst = free[free.Count - 1];
                    free.RemoveAt(free.Count - 1);
                }
            }
            if (inst == null)
            {
                inst = Instantiate(prefab.gameObject).transform;
                inst.parent = transform;
                m_prefabOf[inst] = prefab;
            }
            m_spawned.Add(inst);
            inst.gameObject.SetActive(true);
            inst.gameObject.BroadcastMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
            return inst;
        }

        /// <summary>Takes the copy back and switches it off for reuse.</summary>
        public void Despawn(Transform instance)
        {
            if (instance == null || !m_spawned.Remove(instance)) return;
            instance.gameObject.BroadcastMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
            instance.gameObject.SetActive(false);
            Transform prefab = m_prefabOf[instance];
            List<Transform> free;
            if (!m_despawned.TryGetValue(prefab, out free)) m_despawned[prefab] = free = new List<Transform>();
            free.Add(instance);
        }

        public bool IsSpawned(Transform instance) { return instance != null && m_spawned.Contains(instance); }

        void OnDestroy() { PoolManager.Pools.Remove(this); }
    }
}

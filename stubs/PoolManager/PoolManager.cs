// Stand-in for PoolManager's registry of spawn pools (PathologicalGames.PoolManager.Pools).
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
        private readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        public SpawnPool this[string poolName]
        {
            get { return pools[poolName]; }
        }

        public bool ContainsKey(string poolName)
        {
            return pools.ContainsKey(poolName);
        }

        /// <summary>
        /// Makes a pool on a new GameObject named after it.
        /// </summary>
        public SpawnPool Create(string poolName)
        {
            return Create(poolName, new GameObject(poolName + "Pool"));
        }

        /// <summary>
        /// Adds a pool to owner; a pool made later under the same name takes the name over.
        /// </summary>
        public SpawnPool Create(string poolName, GameObject owner)
        {
            SpawnPool pool = owner.AddComponent<SpawnPool>();
            pool.poolName = poolName;
            pools[poolName] = pool;
            return pool;
        }

        internal void Remove(SpawnPool pool)
        {
            SpawnPool registered;
            if (pool.poolName != null && pools.TryGetValue(pool.poolName, out registered) && registered == pool)
            {
                pools.Remove(pool.poolName);
            }
        }
    }
}

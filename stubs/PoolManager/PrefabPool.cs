// Stand-in for PoolManager's PrefabPool: the instances of one prefab that a SpawnPool keeps, spawned
// and despawned, with the preload settings set on it.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class PrefabPool
    {
        public Transform prefab;
        public int preloadAmount = 1;
        public bool preloadTime;
        public int preloadFrames = 2;
        public float preloadDelay;
        /// <summary>
        /// Never read in this stub: Take makes instances without limit, while PoolManager can cap
        /// them.
        /// </summary>
        public bool limitInstances;

        internal readonly List<Transform> spawned = new List<Transform>();
        internal readonly List<Transform> despawned = new List<Transform>();

        public PrefabPool(Transform prefab)
        {
            this.prefab = prefab;
        }

        internal bool Owns(Transform instance)
        {
            return spawned.Contains(instance) || despawned.Contains(instance);
        }

        /// <summary>
        /// Takes a despawned instance that still exists, else makes a new one from the prefab.
        /// </summary>
        internal Transform Take(SpawnPool pool)
        {
            Transform instance;
            despawned.RemoveAll(destroyed => destroyed == null);
            if (despawned.Count > 0)
            {
                instance = despawned[0];
                despawned.RemoveAt(0);
            }
            else
            {
                instance = MakeInstance(pool);
            }
            spawned.Add(instance);
            return instance;
        }

        internal void Give(Transform instance)
        {
            spawned.Remove(instance);
            despawned.Add(instance);
        }

        /// <summary>
        /// Makes every preload instance at once, ignoring preloadTime, preloadFrames and
        /// preloadDelay, which in PoolManager spread preloading over frames.
        /// </summary>
        internal void Preload(SpawnPool pool)
        {
            while (spawned.Count + despawned.Count < preloadAmount)
            {
                Transform instance = MakeInstance(pool);
                instance.gameObject.SetActive(false);
                despawned.Add(instance);
            }
        }

        private Transform MakeInstance(SpawnPool pool)
        {
            Transform instance = Object.Instantiate(prefab);
            instance.name = prefab.name;
            instance.SetParent(pool.group, !pool.useLocalTransform);
            return instance;
        }
    }
}

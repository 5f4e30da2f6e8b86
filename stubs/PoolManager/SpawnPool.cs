// Stand-in for PoolManager's SpawnPool: spawns instances of prefabs, and reuses the ones it
// despawned (deactivated and put back under the pool) before it makes new ones.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";
        public bool matchPoolLayer;
        public bool useLocalTransform;

        /// <summary>
        /// The instances now spawned, in the order they were spawned.
        /// </summary>
        public readonly List<Transform> spawned = new List<Transform>();

        private readonly List<PrefabPool> prefabPools = new List<PrefabPool>();

        public Transform group
        {
            get { return transform; }
        }

        public Transform this[int index]
        {
            get { return spawned[index]; }
        }

        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            if (GetPrefabPool(prefabPool.prefab) == null)
            {
                prefabPools.Add(prefabPool);
            }
            prefabPool.Preload(this);
        }

        public PrefabPool GetPrefabPool(Transform prefab)
        {
            return prefabPools.Find(pool => pool.prefab == prefab);
        }

        public Transform Spawn(GameObject prefab)
        {
            return Spawn(prefab.transform, group);
        }

        public Transform Spawn(Transform prefab)
        {
            return Spawn(prefab, group);
        }

        /// <summary>
        /// Spawns an instance of prefab under parent, at the prefab's position and rotation (local
        /// ones when useLocalTransform is set), active. A prefab without a pool gets one.
        /// </summary>
        public Transform Spawn(Transform prefab, Transform parent)
        {
            PrefabPool prefabPool = GetPrefabPool(prefab);
            if (prefabPool == null)
            {
                prefabPool = new PrefabPool(prefab);
                CreatePrefabPool(prefabPool);
            }
            Transform instance = prefabPool.Take(this);
            instance.SetParent(parent, !useLocalTransform);
            if (useLocalTransform)
            {
                instance.localPosition = prefab.localPosition;
                instance.localRotation = prefab.localRotation;
            }
            else
            {
                instance.position = prefab.position;
                instance.rotation = prefab.rotation;
            }
            if (matchPoolLayer)
            {
                SetLayer(instance, gameObject.layer);
            }
            spawned.Add(instance);
            instance.gameObject.SetActive(true);
            return instance;
        }

        public void Despawn(Transform instance)
        {
            Despawn(instance, group);
        }

        /// <summary>
        /// Deactivates a spawned instance and keeps it under parent for the next Spawn of its prefab.
        /// </summary>
        public void Despawn(Transform instance, Transform parent)
        {
            PrefabPool prefabPool = prefabPools.Find(pool => pool.Owns(instance));
            if (prefabPool == null || !spawned.Remove(instance))
            {
                Debug.LogWarning("SpawnPool " + poolName + ": " + instance.name + " was not spawned here");
                return;
            }
            prefabPool.Give(instance);
            instance.gameObject.SetActive(false);
            instance.SetParent(parent, !useLocalTransform);
        }

        public void DespawnAll()
        {
            foreach (Transform instance in spawned.ToArray())
            {
                Despawn(instance);
            }
        }

        public bool IsSpawned(Transform instance)
        {
            return spawned.Contains(instance);
        }

        void OnDestroy()
        {
            PoolManager.Pools.Remove(this);
        }

        private static void SetLayer(Transform root, int layer)
        {
            root.gameObject.layer = layer;
            for (int i = 0; i < root.childCount; i++)
            {
                SetLayer(root.GetChild(i), layer);
            }
        }
    }
}

using UnityEngine;

namespace RalveZa
{
    public static class GameObjectUtil
    {
        /// <summary>
        /// Children are unparented before they are destroyed, so the parent counts none of them
        /// from now on, although the engine destroys them only at the end of the frame.
        /// </summary>
        public static void DestroyAllChildren(this Transform parent)
        {
            while (parent.childCount > 0)
            {
                Transform child = parent.GetChild(0);
                child.SetParent(null);
                Object.Destroy(child.gameObject);
            }
        }

        public static void DestroyAllChildren(GameObject parent)
        {
            DestroyAllChildren(parent.transform);
        }

        /// <summary>
        /// Moves child (not a copy of it) under parent, to the parent's origin, unrotated and
        /// unscaled.
        /// </summary>
        public static Transform AddChild(GameObject parent, GameObject child)
        {
            return AddChild(parent.transform, child.transform);
        }

        public static Transform AddChild(this Transform parent, Component child)
        {
            Transform transform = child.transform;
            transform.SetParent(parent, false);
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.one;
            return transform;
        }

        public static void SetLayerRecursive(this GameObject gameObject, string layerName)
        {
            SetLayerRecursive(gameObject, LayerMask.NameToLayer(layerName));
        }

        public static void SetLayerRecursive(this GameObject gameObject, int layer)
        {
            gameObject.layer = layer;
            Transform transform = gameObject.transform;
            for (int i = 0; i < transform.childCount; i++)
            {
                SetLayerRecursive(transform.GetChild(i).gameObject, layer);
            }
        }

        public static void EnableAllRenderers(GameObject gameObject)
        {
            SetRenderersEnabled(gameObject, true);
        }

        public static void DisableAllRenderers(GameObject gameObject)
        {
            SetRenderersEnabled(gameObject, false);
        }

        static void SetRenderersEnabled(GameObject gameObject, bool enabled)
        {
            foreach (Renderer renderer in gameObject.GetComponentsInChildren<Renderer>(true))
            {
                renderer.enabled = enabled;
            }
        }

        public static T GetAndAddIfMissingComponent<T>(this GameObject gameObject) where T : Component
        {
            T component = gameObject.GetComponent<T>();
            if (component == null)
            {
                component = gameObject.AddComponent<T>();
            }
            return component;
        }

        /// <summary>
        /// The component T of the first active object tagged tag, or null.
        /// </summary>
        public static T GetTaggedGameObjectWithComponent<T>(string tag) where T : Component
        {
            GameObject tagged = GameObject.FindWithTag(tag);
            return tagged != null ? tagged.GetComponent<T>() : null;
        }
    }
}

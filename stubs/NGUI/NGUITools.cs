// Stand-in for NGUITools, NGUI's GameObject helpers.
using UnityEngine;

public static class NGUITools
{
    /// <summary>
    /// A new empty GameObject under parent, on its layer.
    /// </summary>
    public static GameObject AddChild(GameObject parent)
    {
        GameObject child = new GameObject();
        Attach(parent, child);
        return child;
    }

    /// <summary>
    /// A copy of prefab under parent, at the parent's origin with the prefab's scale, on the
    /// parent's layer.
    /// </summary>
    public static GameObject AddChild(this GameObject parent, GameObject prefab)
    {
        GameObject child = Object.Instantiate(prefab);
        child.name = prefab.name;
        Attach(parent, child);
        child.transform.localScale = prefab.transform.localScale;
        return child;
    }

    private static void Attach(GameObject parent, GameObject child)
    {
        if (parent == null)
        {
            return;
        }
        Transform t = child.transform;
        t.SetParent(parent.transform, false);
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        child.layer = parent.layer;
    }

    public static T AddMissingComponent<T>(this GameObject go) where T : Component
    {
        T component = go.GetComponent<T>();
        return component != null ? component : go.AddComponent<T>();
    }

    /// <summary>
    /// The first T on go or one of its parents.
    /// </summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        return go != null ? FindInParents<T>(go.transform) : null;
    }

    public static T FindInParents<T>(Transform trans) where T : Component
    {
        for (Transform t = trans; t != null; t = t.parent)
        {
            T component = t.GetComponent<T>();
            if (component != null)
            {
                return component;
            }
        }
        return null;
    }

    /// <summary>
    /// Adds adjustment to the depth of every widget and panel under go (inactive ones too when
    /// includeInactive is set); returns how many were changed.
    /// </summary>
    public static int AdjustDepth(GameObject go, int adjustment, bool includeInactive = false)
    {
        if (go == null || adjustment == 0)
        {
            return 0;
        }
        UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>(includeInactive);
        UIPanel[] panels = go.GetComponentsInChildren<UIPanel>(includeInactive);
        foreach (UIWidget widget in widgets)
        {
            widget.depth += adjustment;
        }
        foreach (UIPanel panel in panels)
        {
            panel.depth += adjustment;
        }
        return widgets.Length + panels.Length;
    }

    public static bool GetActive(GameObject go)
    {
        return go != null && go.activeInHierarchy;
    }

    public static bool GetActive(Behaviour behaviour)
    {
        return behaviour != null && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
    }

    public static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; i++)
        {
            SetLayer(t.GetChild(i).gameObject, layer);
        }
    }

    /// <summary>
    /// Destroys obj; a GameObject is taken off its parent at once, so its siblings no longer count it.
    /// </summary>
    public static void Destroy(Object obj)
    {
        GameObject go = obj as GameObject;
        if (go != null)
        {
            go.transform.SetParent(null);
        }
        if (obj != null)
        {
            Object.Destroy(obj);
        }
    }

    /// <summary>
    /// A random whole number from min to max, both included.
    /// </summary>
    public static int RandomRange(int min, int max)
    {
        return min == max ? min : Random.Range(min, max + 1);
    }
}

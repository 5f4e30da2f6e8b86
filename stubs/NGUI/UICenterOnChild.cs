// Stand-in for NGUI's UICenterOnChild: springs the scroll view it is in so that a child of this
// GameObject sits at the middle of the view, and reports that child through onCenter.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    public float springStrength = 8f;
    public OnCenterCallback onCenter;
    public SpringPanel.OnFinished onFinished;

    public GameObject centeredObject { get; private set; }

    /// <summary>
    /// Centres on the active child nearest to the middle of the view.
    /// </summary>
    public void Recenter()
    {
        UIScrollView scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        if (scrollView == null)
        {
            return;
        }
        Vector3 middle = ViewMiddle(scrollView.panel);
        Transform nearest = null;
        float nearestDistance = float.MaxValue;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            float distance = (child.position - middle).sqrMagnitude;
            if (child.gameObject.activeInHierarchy && distance < nearestDistance)
            {
                nearest = child;
                nearestDistance = distance;
            }
        }
        if (nearest != null)
        {
            CenterOn(nearest);
        }
    }

    public void CenterOn(Transform target)
    {
        UIScrollView scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        if (scrollView == null || target == null)
        {
            return;
        }
        UIPanel panel = scrollView.panel;
        Transform panelTransform = panel.cachedTransform;
        Vector3 offset = panelTransform.InverseTransformPoint(target.position) - panelTransform.InverseTransformPoint(ViewMiddle(panel));
        if (!scrollView.canMoveHorizontally) offset.x = 0f;
        if (!scrollView.canMoveVertically) offset.y = 0f;
        offset.z = 0f;
        SpringPanel.Begin(panel.cachedGameObject, panelTransform.localPosition - offset, springStrength).onFinished = onFinished;
        centeredObject = target.gameObject;
        if (onCenter != null)
        {
            onCenter(centeredObject);
        }
    }

    private static Vector3 ViewMiddle(UIPanel panel)
    {
        Vector3[] corners = panel.worldCorners;
        return (corners[0] + corners[2]) * 0.5f;
    }
}

/*
 * Sets the Unity sortingOrder of this object's renderer, or of all its child renderers including
 * inactive ones, so they layer correctly relative to NGUI panels. The order can be set absolutely,
 * raised relative to each renderer's current value, or derived from the nearest parent UIPanel.
 * OnEnable applies the panel-based value when both autoApplyOnCreation and applyToChildren are
 * set. The renderer list is collected again on every call.
 */
using UnityEngine;

namespace RalveZa
{
    public class RendererLayerOrder : MonoBehaviour
    {
        [Tooltip("Offset to be applied at runtime")]
        public int sortOrderOffset = 1;
        public bool applyToChildren = true;
        
        /// <summary>
        /// Rebuilt on every call rather than cached, so it picks up renderers added since the last
        /// call.
        /// </summary>
        private Renderer[] renderers;

        public UIPanel containingPanel; // internal - dont assign
        public bool autoApplyOnCreation;

        public void SetSortingOrder(int sortingOrder)
        {
            if (applyToChildren)
            {
                // Passing true includes renderers on inactive children.
                renderers = gameObject.GetComponentsInChildren<Renderer>(true);
            }
            else
            {
                Renderer renderer = gameObject.GetComponent<Renderer>();
                // Without a Renderer on this object, the array holds a single null entry, which
                // the loop skips.
                renderers = new Renderer[]{renderer};
            }

            if (renderers == null || renderers.Length == 0)
            {
                return;
            }

            for (int i=0; i<renderers.Length; i++)
            {
                if (renderers[i] != null)
                {
                    // Example: a sortingOrder of 5 with an offset of 1 gives 6.
                    renderers[i].sortingOrder = sortingOrder + sortOrderOffset;
                    Logger.Log("Setting sortingOrder to: " + (sortingOrder + sortOrderOffset) + " on GameObject " + renderers[i].gameObject.name, GameLoggerLevel.UI_LAYERING);
                }
            }
        }


        public void IncreaseSortingOrder(int sortingOrderIncrease)
        {
            if (applyToChildren)
            {
                renderers = gameObject.GetComponentsInChildren<Renderer>(true);
            }
            else
            {
                Renderer renderer = gameObject.GetComponent<Renderer>();
                renderers = new Renderer[] { renderer };
            }

            if (renderers == null || renderers.Length == 0)
            {
                return;
            }

            for (int i = 0; i < renderers.Length; i++)
            {
                if (renderers[i] != null)
                {
                    // Adds to each renderer's own current order; sortOrderOffset is not applied
                    // here.
                    renderers[i].sortingOrder += sortingOrderIncrease;
                    Logger.Log("Setting sortingOrder to: " + (sortingOrderIncrease + sortOrderOffset) + " on GameObject " + renderers[i].gameObject.name, GameLoggerLevel.UI_LAYERING);
                }
            }
        }

        public void SetSortingOrderUsingContainingPanel()
        {
            containingPanel = gameObject.GetComponentInParent<UIPanel>();
            int panelSortingOrder = (containingPanel == null) ? 0 : containingPanel.sortingOrder;
            // The offset is added here and again inside SetSortingOrder. For example, panel order
            // 10 with offset 1 passes 11, and the renderers end up at 12.
            panelSortingOrder += sortOrderOffset;
            SetSortingOrder (panelSortingOrder);
        }

        public void OnEnable()
        {
            // Both flags must be set; with applyToChildren false, nothing is applied on enable.
            if (autoApplyOnCreation)
            {
                if (applyToChildren)
                {
                    SetSortingOrderUsingContainingPanel();
                }
            }
        }
    }
}

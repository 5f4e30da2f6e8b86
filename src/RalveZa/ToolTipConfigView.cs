/*
 * Turns taps on an input detectable into showing or hiding a tooltip. The tooltip prefab is
 * created under toolTipParent on the first tap and reused afterwards, and each tap toggles it. The
 * click listener exists only while this component is enabled.
 */
namespace RalveZa
{
    using strange.extensions.mediation.impl;
    using UnityEngine;

    public class ToolTipConfigView : View
    {
        public string prefab = "tooltip_basic";
        public string titleLocString;
        public string textLocString;
        public InputDetectable inputDetectable;
        public GameObject toolTipParent;

        public int renderLayerOrderBase = 20;

        public GameObject toolTipPrefab;
        private ToolTipView toolTipView;
        public RendererLayerOrder rendererLayerOrder;

        void OnEnable()
        {
            if (inputDetectable != null)
            {
                inputDetectable.inputClickSignal.AddListener(OnTapped);
            }
        }

        void OnDisable()
        {
            if (inputDetectable != null)
            {
                inputDetectable.inputClickSignal.RemoveListener(OnTapped);
            }
        }

        /// <summary>
        /// Taps are ignored when no tooltip prefab is set. A tooltip that is already showing is
        /// stopped instead of replayed.
        /// </summary>
        void OnTapped(InputDetectable input)
        {
            if (toolTipPrefab == null)
            {
                return;
            }

            if (toolTipView == null)
            {
                GameObject go = NGUITools.AddChild(toolTipParent, toolTipPrefab);
                toolTipView = go.GetComponent<ToolTipView>();
            }

            if (toolTipView.IsActive())
            {
                toolTipView.StopToolTip();
            }
            else
            {
                toolTipView.PlayToolTip(titleLocString, textLocString);
            }
        }
    }
}

/*
 * Shows one unit trait in the HUD with its name and image, and plays a tooltip with its name and
 * description when tapped.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
    public class HudUnitTraitView : View
    {
        public LocalizedLabel nameLabel;
        public LocalizedLabel descriptionTitle;
        public LocalizedLabel description;
        public BundledImageView bundledImageView;
        public GameObject arrowUp;
        public GameObject arrowDown;
        public GameObject descriptionGo;
        public ToolTipView tooltip;
        public InputDetectable inputDetectable;

        private UnitTraitInfo associatedTraitInfo;
        private IBundledTexturesLibrary textureLib;
        private bool isDirty;
        public TriggerIDComponent triggerIdComponent;

        public void Init(UnitTraitInfo info, IBundledTexturesLibrary bundledTextureLibrary)
        {
            associatedTraitInfo = info;
            textureLib = bundledTextureLibrary;
            // Visuals are applied in the next LateUpdate rather than here, and only once per Init.
            isDirty = true;

            inputDetectable.inputClickSignal.AddListener(OnTap);
        }

        protected void LateUpdate()
        {
            if (isDirty)
            {
                UpdateVisuals();
                isDirty = false;
            }
        }

        private void UpdateVisuals()
        {
            nameLabel.SetLabel(associatedTraitInfo.name);
            bundledImageView.SetImage(associatedTraitInfo.visualId, textureLib);
            // The trigger ID is trait_ followed by the trait name.
            triggerIdComponent.Init("trait_" + associatedTraitInfo.name, null, true);
        }
        
        public void HideArrows()
        {

        }

        private void OnTap(InputDetectable input)
        {
            // Passes the trait's name and description stored by Init to the tooltip.
            tooltip.PlayToolTip(associatedTraitInfo.name, associatedTraitInfo.description);
        }
    }
}

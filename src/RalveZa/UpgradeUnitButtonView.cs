/*
 * Holds the upgrade to apply and the two-tap confirm state; entering or leaving that state shows
 * or hides the cancel area, toggles the button highlight and swaps the label text.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
    public class UpgradeUnitButtonView : View
    {
        public BasicButtonWithCost button;
        public InputDetectable cancelInputDetectable;
        public bool actLikeConfirmButton = false;
        public bool usesConfirmationWindow = false;
        public UnitCollectionUpgradeWindowView upgradeWindow;
        public bool hideOnClick = true;
        public bool disableOnClick = true;

        public EntityUpgrade entityUpgrade { get; private set; }
        public bool inConfirmState {get; private set; }

        public void Init(EntityUpgrade upgrade)
        {
            entityUpgrade = upgrade;
        }

        /// <summary>
        /// Resetting on disable means the button never comes back already in confirm state, and the
        /// cancel area is hidden along with it.
        /// </summary>
        private void OnDisable()
        {
            SetConfirmState(false);
        }

        /// <summary>
        /// The label gets UPGRADE_CONFIRM while confirming and UNIT_CUSTOMIZE_UPGRADE_BUTTON
        /// otherwise, and the highlight follows the same flag.
        /// </summary>
        public void SetConfirmState(bool confirmActive)
        {
            inConfirmState = confirmActive;
            cancelInputDetectable.gameObject.SetActive(confirmActive);

            button.SetHighlightActive(confirmActive);
            button.label.SetLabel(confirmActive
                ? "UPGRADE_CONFIRM"
                : "UNIT_CUSTOMIZE_UPGRADE_BUTTON");
        }
    }
}

/*
 * Shows one numeric unit stat in one of three modes: a plain value, a disabled state, or a base
 * value with a signed difference to a new value. SetValues picks the mode and the highlight. Each
 * mode turns its own container on and the other two off, and sets the widget's color swatch.
 * Particles play only in difference mode while an upgrade is in progress.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
    public class UnitInfoStatCellView : View
    {
        public UIWidget widget;
        public UISprite icon;
        public LocalizedLabel nameLabel;
        public ParticleSystem upgradeInProgressParticles;
        public BasePresentableView highlightPresentable;

        // Info Default
        [Header("Info Default")]
        public UIWidget simpleInfoContainer;
        public LocalizedLabel statInfoLabel;

        // Info Disabled
        [Header("Info Disabled")]
        public UIWidget disabledInfoContainer;

        // Info Diff
        [Header("Info Diff")]
        public UIWidget diffInfoContainer;
        public LocalizedLabel diffBaseStatLabel;
        public LocalizedLabel diffLabel;

        protected override void Awake()
        {
            base.Awake();
            // The highlight starts hidden until SetValues decides otherwise.
            SetHighlighted(false);
        }

        public void SetValues(int value, int newValue, bool upgradeInProgress)
        {
            // A changed value is highlighted only when no upgrade is in progress; during a pending
            // upgrade the particles show instead.
            SetHighlighted(value != newValue && !upgradeInProgress);

            if (value == newValue)
            {
                // Equal values of zero or less show the disabled container instead of a number.
                if (value > 0)
                {
                    SetValuesSimple(value.ToString());
                }
                else
                {
                    SetValuesDisabled();
                }
                return;
            }

            simpleInfoContainer.gameObject.SetActive(false);
            disabledInfoContainer.gameObject.SetActive(false);
            diffInfoContainer.gameObject.SetActive(true);

            diffBaseStatLabel.SetLabel(value.ToString());
            // Example: value 10 and newValue 13 give a base of 10 and +3; newValue 8 gives -2,
            // whose minus sign comes from ToString.
            int diff = newValue - value;
            string diffStr = diff.ToString();

            if (diff > 0)
            {
                diffStr = "+" + diffStr;
            }

            diffLabel.SetLabel(diffStr);

            // Difference mode uses the Highlighted swatch, while the simple and disabled modes
            // reset it to Default.
            GUIUtils.SetActiveColorSwatch(widget, ColorID.Highlighted, false);
            upgradeInProgressParticles.gameObject.SetActive(upgradeInProgress);
        }

        public void SetHighlighted(bool highlighted)
        {
            highlightPresentable.SetVisible(highlighted);
        }

        public void SetValuesSimple(string label)
        {
            // Switching to simple mode also stops any in-progress particles left on from
            // difference mode.
            upgradeInProgressParticles.gameObject.SetActive(false);
            simpleInfoContainer.gameObject.SetActive(true);
            disabledInfoContainer.gameObject.SetActive(false);
            diffInfoContainer.gameObject.SetActive(false);

            statInfoLabel.SetLabel(label);
            GUIUtils.SetActiveColorSwatch(widget, ColorID.Default, false);
        }

        public void SetValuesDisabled()
        {
            upgradeInProgressParticles.gameObject.SetActive(false);
            simpleInfoContainer.gameObject.SetActive(false);
            disabledInfoContainer.gameObject.SetActive(true);
            diffInfoContainer.gameObject.SetActive(false);
            GUIUtils.SetActiveColorSwatch(widget, ColorID.Default, false);
        }
    }
}

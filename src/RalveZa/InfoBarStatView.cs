/*
 * Shows one title and value pair. Awake caches the required UIWidget, and Init then fills both
 * labels and gives the widget one of two palette swatches.
 */
using UnityEngine;

namespace RalveZa {

    [RequireComponent(typeof(UIWidget))]
    public class InfoBarStatView : strange.extensions.mediation.impl.View {
        public LocalizedLabel titleLabel;
        public LocalizedLabel valueLabel;

        public UIWidget widget {
            get;
            private set;
        }

        protected override void Awake() {
            base.Awake();

            widget = GetComponent<UIWidget>();
        }

        /// <summary>
        /// Init uses the widget that Awake assigned, so it must run after Awake. The title is a
        /// localization key that is looked up and then upper-cased, while the value is shown
        /// exactly as given.
        /// </summary>
        public void Init(string title, string value, bool altColor) {
            titleLabel.localizedText = Localization.Get(title).ToUpperInvariant();
            valueLabel.SetLabel(value);
            GUIUtils.SetActiveColorSwatch(widget, altColor ? GameDataIDs.ACTIVE_PALETTE_ALTBTN_DARK : GameDataIDs.ACTIVE_PALETTE_ALTBTN_LIGHT);
        }
    }
}

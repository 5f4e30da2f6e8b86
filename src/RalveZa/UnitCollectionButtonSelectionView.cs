/*
 * Collection button with optional use-in-deck and info actions. A click on the base button while
 * the view is active and enabled raises the selected signal with this view. Use-in-deck equips
 * through the collection button, hides both action buttons, then raises the selected signal. Info
 * hides them and raises the info signal. The info label switches between upgrade and info text
 * based on the collection button's skin counts and upgrade status.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
    public class UnitCollectionButtonSelectionView : View
    {

        public BasicButtonView baseButton;
        public UnitCollectionButtonView collectionButton;

        public BasicButtonView useInDeckButton;
        public BasicButtonView infoButton;

        public LocalizedLabel infoButtonLabel;
        public UIGrid buttonGrid;
        public GameObject useInDeckGlowGo;
        #region Injections

        [Inject]
        public UnitDeckButtonSelectedSignal unitDeckButtonSelectedSignal { get; set; }

        [Inject]
        public UnitDeckButtonInfoSignal unitDeckButtonInfoSignal { get; set; }

        #endregion

        protected override void Awake()
        {
            base.Awake();
            this.baseButton.onClickedSignal.AddListener(this.OnButtonClicked);

            // Both action buttons are optional here, and HideButtons checks each for null.
            if (this.useInDeckButton != null) {
                this.useInDeckButton.onClickedSignal.AddListener (this.OnUseInDeck);
            }
            if (this.infoButton != null) {
                this.infoButton.onClickedSignal.AddListener(this.OnShowInfo);
            }
        }

   
        public void UpdateInfoButtonLabel()
        {
            // Example: 5 skins owned, 5 required and a status other than max level gives UPGRADE;
            // 4 owned, or max level reached, gives INFO.
            var haveSufficientSkinsForUpgrade = this.collectionButton.buttonData.numberOfUnitSkinsOwned >= this.collectionButton.buttonData.numberOfUnitSkinsRequiredForNextUpgrade && this.collectionButton.buttonData.upgradeAvailability != UpgradeAvailabityStatus.UNAVAILABLE_UNIT_MAXLEVEL;
            infoButtonLabel.SetLabel(haveSufficientSkinsForUpgrade ? "UPGRADE" : "INFO");
        }

        protected void OnButtonClicked(BasicButtonView input)
        {
            // Clicks on an inactive or disabled view raise no signal.
            if(this.isActiveAndEnabled)
            {
                this.unitDeckButtonSelectedSignal.Dispatch(this);
            }
        }

		public void OnUseInDeck(BasicButtonView view) {
			// Equips first, then hides the action buttons before listeners hear of the selection.
			this.collectionButton.UseInDeck();
			this.HideButtons ();
			this.unitDeckButtonSelectedSignal.Dispatch(this);
		}

        public void OnShowInfo(BasicButtonView view)
        {
            this.HideButtons();
            this.unitDeckButtonInfoSignal.Dispatch(this);
        }

		private void HideButtons() {
			if (this.useInDeckButton != null) {
				this.useInDeckButton.presentableView.HideView(true);
			}
			if (this.infoButton != null) {
				this.infoButton.presentableView.HideView(true);
			}
		}
        protected override void OnDestroy()
        {
            // Detaches the Awake subscription before base teardown.
            this.baseButton.onClickedSignal.RemoveListener(this.OnButtonClicked);
            base.OnDestroy();
        }
    }
}

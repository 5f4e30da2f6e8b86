/*
 * Backs the unit collection screen. The view holds inspector references to the inventory
 * collection, the deck collection with its slot radio buttons, the info/upgrade window and the
 * navigation buttons, and the mediator in this document drives them. The mediator calls
 * RefreshDeckCollection, RefreshInventoryCollection, UpdateSlots and the deck visibility methods.
 * SetCostContent and SetAssociatedData store data pushed by that mediator and raise a dirty flag
 * that Update clears once per frame. Deck panel visibility lives in one private flag, and every
 * show, hide or toggle path goes through SetDeckViewVisibility.
 */
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// Guarantees a UIWidget on the same object, so the widget getter's GetComponent call has one
    /// to find.
    /// </summary>
    [RequireComponent(typeof(UIWidget))]
    public class UnitCollectionManagementView : View 
    {
        [Inject] public IBundledTexturesLibrary bundledTexturesLibrary { get; set; }
        [Inject] public IEntityUpgradeService entityUpgradeService { get; set; }
        [Inject] public IUnitInventoryService unitInventoryService { get; set; }

        [Inject] public IUnitDataProvider unitData { get; set; }

        public GarageSceneInputView garageInput;

        [Header("Unit Collection - Inventory")]
        public UnitCollectionView inventoryCollection;
        public LocalizedLabel currentUnitNameLabel;

        [Header("Unit Collection - Deck")]
        public BasePresentableView deckContentPresentable;
        public UnitCollectionView deckUnitCollection;
        public BasicButtonView buttonPreviousCollection;
        public BasicButtonView buttonNextCollection;
        public LocalizedLabel deckNameLabel;

        [Header("Unit Collection - Deck Slots")]
        public RadioButtonContainerView slotsButtonContainer;

        [Header("Unit Info/Upgrade Panel")]
        public UnitMoreInfoHandlerView infoUpgradeWindow;

        [Header("Unit Collection - Navigation")]
        public BasicButtonView navigationToDeckManagement;

        [Header("Deselect on Background")]
        public InputDetectable bgInputDetectable;

        [Header("Locked unit info")]
        public UnitCollectionUnownedInfoView unownedInfoView;

        /// <summary>
        /// The mediator's OnPreviewUnitUpgrade writes this. It holds the next upgrade while a
        /// preview is requested for a non-null unit, and null otherwise. NonSerialized keeps Unity
        /// from saving it with the scene.
        /// </summary>
        [System.NonSerialized] public EntityUpgrade upgradedUnit;

        /// <summary>
        /// Starts false, so the deck panel is treated as hidden until the first
        /// SetDeckViewVisibility(true).
        /// </summary>
        private bool isDeckVisible = false;
        private bool isDirty = false;

        private List<Dictionary<string, int>> prices;
        private List<bool> hasSufficientFunds;
        private UnitCollectionButtonData data;

        private BasePresentableView _presentable;
        private UIWidget _widget; 

        // Interface Utilities
        public BasePresentableView presentable 
        {
            // Looks up the component lazily and caches it. It is fetched again on each access
            // while the cache is still null.
            get 
            {
                if (_presentable == null) 
                {
                    _presentable = GetComponent<BasePresentableView>();
                }
                return _presentable;
            }
        }

        public UIWidget widget 
        {
            get 
            {
                if (_widget == null) 
                {
                    _widget = GetComponent<UIWidget>();
                }
                return _widget;
            }
        }

        // Unit Management
        public void SetCostContent(List<Dictionary<string, int>> prices, List<bool> hasSufficientFunds) 
        {
            // These are index-aligned. The mediator's ConfigurePriceData adds one funds flag per
            // split price, in the same order.
            this.prices = prices;
            this.hasSufficientFunds = hasSufficientFunds;
            isDirty = true;
        }

        public void SetAssociatedData(UnitCollectionButtonData data) 
        {
            this.data = data;
            isDirty = true;
        }

        /// <summary>
        /// The mediator passes animatedSwitch as true only when the player picks a different deck
        /// slot.
        /// </summary>
        public void RefreshDeckCollection(string deckName, bool animatedSwitch=false) 
        {
            deckUnitCollection.UpdateUnits(animatedSwitch);
            deckNameLabel.SetLabel(deckName);
        }

        public void RefreshInventoryCollection() 
        {
             inventoryCollection.UpdateUnits();
        }

        public void ShowDeckManagement() 
        {
            // Only opens the deck panel, so repeated taps never hide it again.
            if (!this.isDeckVisible) 
            {
                ToggleDeckVisibility();
            }
        }

        public void HideDeckDetails() 
        {
            deckContentPresentable.HideView();
        }

        protected void Update()
        {
            if (!isDirty) return; // Nothing to update

            isDirty = false; // One-time update.
        }

        public void UpdateSlots(int selectedDeck) 
        {
            // Labels are 1-based, and the selected index is 0-based. For example, with three slots
            // and selectedDeck 1, the labels read 1, 2, 3 and the second slot is selected. An
            // out-of-range index selects no slot.
            int i = 0;
            foreach (BaseRadioButtonView slotButtonView in slotsButtonContainer.buttons) 
            {
                if (i == selectedDeck) 
                {
                    slotButtonView.Select();
                }
                slotButtonView.baseButton.label.localizedText = (++i).ToString();
            }
        }

        public void ToggleDeckVisibility() 
        {
            SetDeckViewVisibility(!isDeckVisible);
        }

        public void SetDeckViewVisibility(bool visibility) 
        {
            // Returning early on an unchanged value keeps the presentable from rerunning its show
            // or hide for a state it already has.
            if (isDeckVisible == visibility) 
            {
                return;
            }
            isDeckVisible = visibility; 
            // The deck view follows the stored visibility value.
            deckContentPresentable.SetVisible(visibility, true);
        }

        public void PresentInitialContent() 
        {
            SetDeckViewVisibility(isDeckVisible);
        }

        public void NudgeSoCardIsVisible(Transform buttonTransform) 
        {
            // Worked example: if the card is at world y 1.2, the line is 1.0 and the panel's
            // lossyScale.x is 0.002, the offset is 0.2 world units, or 100 local units. The spring
            // panel then moves down by 100 from its current local position.
            Vector3 buttonWorldPos = buttonTransform.position;

            // The height of the top of the scroll panel, esentially.
            float scrollHeightAbsolute = inventoryCollection.nudgeAbsoluteHeight;

            // Only cards above the panel's top line are moved; cards below it are left alone.
            if (buttonWorldPos.y > scrollHeightAbsolute) 
            {
                // Nudge
                float absoluteOffset = buttonWorldPos.y - scrollHeightAbsolute;

                // Account for scale
                absoluteOffset /= inventoryCollection.resetSpringPanel.transform.lossyScale.x;

                inventoryCollection.resetSpringPanel.target = inventoryCollection.resetSpringPanel.transform.localPosition - new Vector3(0, absoluteOffset, 0);
                inventoryCollection.resetSpringPanel.enabled = true;
            }
        }
    }
}

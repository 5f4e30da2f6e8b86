using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Debug = UnityEngine.Debug;

namespace RalveZa
{
    /// <summary>
    /// Mediator for the collection screen: keeps the inventory list, the selected deck's cards, the
    /// slot buttons and the garage model in step, and turns a tap on an inventory unit followed by
    /// a tap on a deck card into a swap.
    /// </summary>
    public class UnitCollectionManagementMediator : ListenerMediator
    {
        private AudioInfoVO audioInfoSelect;
        private AudioInfoVO audioInfoDeselect;
        private AudioInfoVO audioInfoSwap;
        private bool initialModelShown;
        /// <summary>
        /// Set when an inventory unit's "use in deck" flow has started; while it is set, another
        /// inventory tap does not restart the highlight and scroll, and a swap or
        /// StopDeckUseFlowShake clears it.
        /// </summary>
        private bool waitingForEquip;  // Flag to indicate whether we are waiting for a unit to be equipped in the deck

        [Inject] public UnitCollectionManagementView view { get; set; }
        [Inject] public IEntityUpgradeService entityUpgradeService { get; set; }
        [Inject] public IUnitInventoryService unitInventoryService { get; set; }
        [Inject] public IInputService inputService { get; set; }
        [Inject] public IPlayerProfileService playerProfileService { get; set; }
        [Inject] public IExperienceDataProvider experienceData { get; set; }
        [Inject] public IPurchaseService purchaseService { get; set; }
        [Inject] public IDeckCollectionService deckCollectionService { get; set; }

        /// <summary>
        /// Application signals
        /// </summary>
        [Inject] public UnitEquippedSignal unitEquippedSignal { get; set; }
        [Inject] public UnitUpgradedSignal unitUpgradedSignal { get; set; }
        [Inject] public UnitRecruitedSignal unitRecruitedSignal { get; set; }
        [Inject] public ForceUnitRefreshSignal forceUnitRefreshSignal { get; set; }

        [Inject] public UnitDeckButtonSelectedSignal unitDeckButtonSelectedSignal { get; set; }
        [Inject] public UnitDeckButtonInfoSignal unitDeckButtonInfoSignal { get; set; }
        [Inject] public RecruitUnitButtonClickedSignal recruitUnitButtonClickedSignal { get; set; }
        [Inject] public UpgradeUnitButtonClickedSignal unitUpgradeButtonClickedSignal { get; set; }
        [Inject] public PreviewUnitUpgradeButtonClickedSignal previewUnitUpgradeButtonClickedSignal { get; set; }
        [Inject] public IAudioService audioService { get; set; }

        protected override void RegisterListeners()
        {
            base.RegisterListeners();

            RegisterListener(view.presentable.onPresenting, OnPresenting);
            RegisterListener(view.presentable.onPresented, OnPresented);
            RegisterListener(view.presentable.onHiding, OnHiding); // Listener for "back" button

            RegisterListener<string, bool>(unitEquippedSignal, OnUnitEquipped);
            RegisterListener<UnitUpgradedSignalParams>(unitUpgradedSignal, OnUnitUpgraded);
            RegisterListener<string>(unitRecruitedSignal, OnUnitRecruited);

            RegisterListener<BasicButtonView>(view.buttonNextCollection.onClickedSignal, OnNextDeckSelected);
            RegisterListener<BasicButtonView>(view.buttonPreviousCollection.onClickedSignal, OnPreviousDeckSelected);
            RegisterListener<UnitCollectionButtonSelectionView>(unitDeckButtonSelectedSignal, OnUnitSelectionChanged);
            RegisterListener<UnitCollectionButtonSelectionView>(unitDeckButtonInfoSignal, OnUnitInfoRequested);
            RegisterListener<BasicButtonView>(view.navigationToDeckManagement.onClickedSignal, OnNavigationToDeckManagement);

            RegisterListener<InputDetectable>(view.bgInputDetectable.inputClickSignal, OnBackgroundTapped);
            RegisterListener<EntityUpgrade, bool>(previewUnitUpgradeButtonClickedSignal, OnPreviewUnitUpgrade);
            RegisterListener(forceUnitRefreshSignal, RefreshCollections);

            // Assigned directly rather than through RegisterListener, so it is not part of the
            // listener registrations made here.
            view.slotsButtonContainer.OnButtonChanged = OnSlotSelected;
        }

        private void OnPresenting() 
        {
            // Clears any inventory selection and "use in deck" state left from an earlier visit
            // before the collections are rebuilt.
            StopDeckUseFlowShake();

            // Allow the player to move the model around
            SetTurntableInputEnabled(true);

            // Hide or show the change skin button
            BackgroundScenes.sensoGarage.EnterUpgradesMode();

            // Update the slots
            view.UpdateSlots(deckCollectionService.deckCollection.selectedDeckCollectionIndex);

            // Populate the collections
            view.RefreshInventoryCollection();
            // The inventory is refreshed before the deck so both reflect current ownership before
            // the initial content is shown.
            RefreshDeckCollection();

            // Show the initial content state
            view.PresentInitialContent();

            // Show unit 1 of the only deck
            SetInitialModel();

            // Ensure we're not stuck partially scrolled down
            ScrollDeckToTop();

            // Ensure "unknown unit" panel is hidden
            view.unownedInfoView.Hide();
        }

        private void OnPresented() 
        {
            // For some reason the deckView will be blank when returning
            // from the NO DECK view until they scroll the deckView
            RefreshDeckCollection();
        }

        private void OnHiding()
        {
            // No longer allow the player to use the turntable
            SetTurntableInputEnabled(false);
        }

        private void OnPreviousDeckSelected(BasicButtonView button) 
        {
            view.SetDeckViewVisibility(true);
            deckCollectionService.SelectPreviousDeck();
            view.UpdateSlots(deckCollectionService.deckCollection.selectedDeckCollectionIndex);
        }

        private void OnNextDeckSelected(BasicButtonView button) 
        {
            view.SetDeckViewVisibility(true);
            deckCollectionService.SelectNextDeck();
            view.UpdateSlots(deckCollectionService.deckCollection.selectedDeckCollectionIndex);
        }

        private void OnNavigationToDeckManagement(BasicButtonView button) 
        {
            view.ShowDeckManagement();
        }

        private void OnNavigationHideDeckDetails(BasicButtonView button) 
        {
            view.HideDeckDetails();
        }

        // In this case we don't need any specific data about the equipped skin
        // We just need to refresh the collections
        private void OnUnitEquipped(string skinId, bool wasJustRecruited) 
        {
            RefreshCollections();
        }

        // The view that initiated the upgrade will have already updated itself
        // as well as the info popup via the service so we just need to worry about
        // views that aren't initiated
        private void OnUnitUpgraded(UnitUpgradedSignalParams signalParams) 
        {
            // Building upgrades do not appear in these collections, so they are ignored.
            if (signalParams.entityUpgrade.type == EntityUpgradeType.Building)
            {
                return;  // First do nothing for buildings
            }

            // On failure the owning button is unknown, so both collections are rebuilt and the
            // name is forced visible even at level 0.
            if (!signalParams.success)
            {
                RefreshCollections();  // We'll refresh everything in case its not the view that was clicked that owns it
                UpdateUnitName(signalParams.entityUpgrade, true);

                return;
            }

            EntityUpgrade upgrade = signalParams.entityUpgrade;

            // Determine if unit is in the collection
            UnitCollectionButtonView collectionButton = view.inventoryCollection.buttons.Find(
                delegate(UnitCollectionButtonView b)
                {
                    return b.buttonData.entityUpgrade.classId == upgrade.classId;
                }
            );

            // The provider is taken from the inventory when the unit is found there, otherwise
            // from the deck collection.
            UnitCollectionButtonData buttonData = new UnitCollectionButtonData();
            UnitCollectionDataProviderAbstact dataProvider;
            dataProvider = collectionButton != null ? (UnitCollectionDataProviderAbstact)view.inventoryCollection.dataProviderComponent
                                                : (UnitCollectionDataProviderAbstact)view.deckUnitCollection.dataProviderComponent;
            buttonData = dataProvider.GetButtonData(upgrade.classId);
            buttonData.entityUpgrade = upgrade;
            buttonData.upgradeAvailability = entityUpgradeService.GetUpgradeAvailabityStatus(upgrade);

            // The deck list is searched only after the provider was chosen, so a deck match still
            // uses deck-provider data.
            if (collectionButton == null)
            {
                // Try deck collection
                collectionButton = view.deckUnitCollection.buttons.Find(
                    delegate(UnitCollectionButtonView b)
                    {
                        return b.buttonData.entityUpgrade.classId == upgrade.classId;
                    }
                );
            }

            if (collectionButton != null)
            {
                collectionButton.UpdateValues(buttonData);

                // If this is a new unit, we want emulate a click on the new unit button
                // so the "use in deck" flow shake shows up. However, we need to wait
                // a frame for the collection to repopulate and position everything first.
                if (buttonData.entityUpgrade.upgradeLevel == 1)
                {
                    StartCoroutine(SelectNewUnitButtonAfterAFrame(collectionButton));
                }
            }

            view.SetAssociatedData(buttonData);
            UpdateUnitName(buttonData.entityUpgrade);
        }

        /// <summary>
        /// Shows the info and use-in-deck controls at once, then selects the button one frame later
        /// so the grid has repositioned.
        /// </summary>
        private IEnumerator SelectNewUnitButtonAfterAFrame(UnitCollectionButtonView button) 
        {
            // Make sure the right glow label appears first
            button.useInDeckButton.gameObject.SetActive(true);
            button.infoButton.gameObject.SetActive(true);

            UnitCollectionButtonSelectionView buttonSelectionView = button.GetComponent<UnitCollectionButtonSelectionView>();

            if (buttonSelectionView.useInDeckGlowGo != null) 
            {
                buttonSelectionView.useInDeckGlowGo.gameObject.SetActive(true);
                buttonSelectionView.UpdateInfoButtonLabel();
            }

            // Make sure the divider is there
            buttonSelectionView.buttonGrid.repositionNow = true;

            // Waits one frame so the grid reposition requested above has taken effect before
            // selection.
            yield return null;
            button.baseButton.SetButtonSelected(true);
        }

        private void OnUnitRecruited(string skinId) 
        {
            RefreshCollections();
        }

        // Update the visuals for the cards and determine this state by
        // querying the EntityUpgradeService for the current upgrade levels
        private void RefreshDeckCollection(bool animatedSwitch=false) 
        {
            view.RefreshDeckCollection(deckCollectionService.currentDeck.deckName, animatedSwitch);
        }

        private void RefreshCollections() 
        {
            RefreshDeckCollection();
            view.RefreshInventoryCollection();
        }

        private void OnSlotSelected(BaseRadioButtonView slotButton, bool wasAlreadySelected) 
        {
            // Slot position in the container is the deck collection index, matching the order
            // UpdateSlots numbers them (index 0 shows "1").
            int targetIndex = view.slotsButtonContainer.buttons.IndexOf(slotButton);

            // Tapping the already active slot changes nothing, so no rebuild is done.
            if (!wasAlreadySelected) {
                deckCollectionService.SetActiveCollectionIndex(targetIndex);
                StopDeckUseFlowShake();
                // Animated switch is used only when the player changes deck via a slot.
                RefreshDeckCollection(true);
                view.RefreshInventoryCollection();
            }
        }

        private void ConfigurePriceData(EntityUpgrade unit) 
        {
            // Set prices of selected unit
            Dictionary<string, int> cost = entityUpgradeService.GetUpgradeCost(unit);
            // Each split price is validated separately so the view can mark every currency
            // affordable or not; an empty cost gives two empty lists.
            List<Dictionary<string, int>> prices = purchaseService.SplitPrices(cost);
            List<bool> hasSufficientFunds = new List<bool>();

            foreach (var price in prices) {
                hasSufficientFunds.Add(purchaseService.ValidatePayment(price)); 
            }

            view.SetCostContent(prices, hasSufficientFunds);
        }

        private void InventoryUnitSelectionChanged(UnitCollectionButtonView button) {
            if (button == null) {
                Logger.Error("InventoryUnitSelectionChanged recieved a null button, aborting unit selection! " + button);
                return;
            }

            UnitCollectionButtonData buttonData = button.buttonData;
            OnSelectionDataChange(buttonData);

            // Make the button the clicked on look selected
            button.SetEquipped(true);

            // Set all other buttons to not be selected
            foreach (UnitCollectionButtonView otherButton in view.inventoryCollection.buttonProviderComponent.buttonDictionary.Values) {
                // Compared by GameObject instance id so only the tapped button keeps its selected
                // look.
                if (otherButton.gameObject.GetInstanceID() != button.gameObject.GetInstanceID()) {
                    otherButton.SetEquipped(false);
                    otherButton.SetUpgradeSelected(false);
                }
            }

            // Notifies the collection's selection delegate after local state is set.
            view.inventoryCollection.unitSelectionDelegate.UnitSelectionChanged(button);
        }

        private List<UnitCollectionView> GetAllCollections() 
        {
            return new List<UnitCollectionView>() { 
                view.inventoryCollection, 
                view.deckUnitCollection
            };
        }

        /// <summary>
        /// Opens the info window with stats and the cost button hidden, then clears selection in
        /// both collections so no swap is pending afterwards.
        /// </summary>
        private void OnUnitInfoRequested(UnitCollectionButtonSelectionView button) 
        {
            view.infoUpgradeWindow.gameObject.SetActive(true);

            bool canUpgrade = entityUpgradeService.CanEntityUpgrade(button.collectionButton.buttonData.entityUpgrade);
            view.infoUpgradeWindow.SetEntity(button.collectionButton.buttonData, 
                true, // Show stats
                canUpgrade, 
                false, // Hide the name if it's locked
                null,
                false // Hide the Cost button when this window is opened from My Decks
            );
            view.infoUpgradeWindow.SetAssociatedButton(button);

            foreach (UnitCollectionView collection in GetAllCollections()) {
                collection.collectionContainer.DeselectAll();
            }
        }

        private void OnUnitSelectionChanged(UnitCollectionButtonSelectionView button)
        {
            // Read before any deselection below changes it.
            bool wasAlreadySelected = button.baseButton.isSelected;

            Debug.LogFormat("was already selected {0}", wasAlreadySelected);

            UnitCollectionButtonData buttonData = button.collectionButton.buttonData;

            if (buttonData == null)
            {
                Logger.Warn("No button data found!");
                return;
            }
            // Handle unknown units as unequippable
            if (!unitInventoryService.IsUnitOwned(buttonData.entityUpgrade.classId) &&
                !unitInventoryService.IsUnitNewlyDiscovered(buttonData.entityUpgrade.classId))
            {
                button.infoButton.gameObject.SetActive(false);
                button.useInDeckButton.gameObject.SetActive(false);
                if (button.useInDeckGlowGo != null) { button.useInDeckGlowGo.gameObject.SetActive(false); }
                view.infoUpgradeWindow.SetEntity(button.collectionButton.buttonData, false, false, false, null, true);
                view.infoUpgradeWindow.SetAssociatedButton(button);
                return;
            }

            string selectedClassId = buttonData.entityUpgrade.classId;

            UnitCollectionView selectedCollection = button.gameObject.GetComponentInParent<UnitCollectionView>();

            // A deck card tap is where a pending swap from the inventory is completed, before the
            // inventory's selection is cleared below.
            if (buttonData.collectionType == UnitCollectionType.CollectionTypeDeck) 
            {
                OnDeckUnitSelectionChanged(button.collectionButton);
            }

            foreach (UnitCollectionView collection in GetAllCollections()) 
            {
                if (collection != selectedCollection) 
                {
                    Debug.LogFormat("Currently selected: ", collection.collectionContainer.currentActiveButton);
                    collection.collectionContainer.DeselectAll();
                } 
                else
                {
                    if (collection.collectionContainer.currentActiveButton == button.baseButton)
                    {
                        Debug.Log("this button was already selected");
                    }
                    else
                    {
                        Debug.Log("this button was NOT already selected");
                    }
                }
            }

            button.UpdateInfoButtonLabel();
            // Info is offered only for unlocked units the player has at least at level 1.
            button.infoButton.gameObject.SetActive(!buttonData.isLocked && buttonData.entityUpgrade.upgradeLevel > 0);

            if (buttonData.collectionType == UnitCollectionType.CollectionTypeInventory) 
            {
                // "Use in deck" is offered only for owned units not already placed in a deck.
                bool showUseInDeckButton = buttonData.entityUpgrade.upgradeLevel > 0 && !buttonData.alreadyInUse;
                bool equipSelected = true;

                // A class already in the deck cannot be placed again, so the card is not shown as
                // upgrade-selected.
                if (deckCollectionService.ContainsClass(selectedClassId)) 
                {
                    equipSelected = false;
                }

                if (button.collectionButton.buttonData.isNew) 
                {
                    // Refresh new button state back to client
                    unitUpgradeButtonClickedSignal.Dispatch(button.collectionButton.buttonData.entityUpgrade);
                }

                // Must run before the flags below, since it resets the other buttons' selected
                // state.
                InventoryUnitSelectionChanged(button.collectionButton);
                button.collectionButton.SetUpgradeSelected(equipSelected);
                button.useInDeckButton.gameObject.SetActive(showUseInDeckButton);

                if (button.useInDeckGlowGo != null) {
                    button.useInDeckGlowGo.gameObject.SetActive(showUseInDeckButton);
                }

                // We will need to reposition after this frame completes to handle
                // the label changing length due to the "use" label switching states
                button.buttonGrid.repositionNow = true;

                // First tap with useInDeck set starts the swap flow: show the deck, flash matching
                // slots and scroll up. Otherwise the flow is cancelled and the card is nudged into
                // view.
                if (button.collectionButton.useInDeck && !waitingForEquip) 
                {
                    view.SetDeckViewVisibility(true);
                    HighlightDeckUsableSlots(buttonData);
                    ScrollDeckToTop();
                    waitingForEquip = true;
                } 
                else 
                {
                    view.NudgeSoCardIsVisible(button.transform);
                    StopDeckUseFlowShake();
                }
            }
        }

        private void ScrollDeckToTop() 
        {
            view.inventoryCollection.resetSpringPanel.target = view.inventoryCollection.resetPosition;
            view.inventoryCollection.resetSpringPanel.enabled = true;
        }

        // Highlights the "flash" effect on the empty slots if the unit doesn't already exist in the deck.
        private void HighlightDeckUsableSlots(UnitCollectionButtonData buttonData) 
        {
            foreach (UnitCollectionButtonView button in view.deckUnitCollection.buttons) 
            {
                if (buttonData.entityUpgrade.type == EntityUpgradeType.Senso) 
                {
                    if (button.buttonData.entityUpgrade.type == EntityUpgradeType.Senso) 
                    {
                        button.SetUsableInDeck(true);
                    }
                }
                else 
                {
                    if (button.buttonData.entityUpgrade.type != EntityUpgradeType.Senso) 
                    {
                        button.SetUsableInDeck(true);
                    }
                }

            }
        }

        private void OnDeckUnitSelectionChanged(UnitCollectionButtonView button) {
            // Deck stuff
            if (button == null) {
                Logger.Error("InventoryUnitSelectionChanged recieved a null button, aborting unit selection! " + button);
                return;
            }

            EntityUpgrade currentUpgrade = button.buttonData.entityUpgrade;
            string currentSkinId = currentUpgrade.skinId;


            // Generate a list of if we're selected, alreadyInUse, isLocked, and the skinId
            EntityUpgrade currentlyEquippedUpgrade = entityUpgradeService.GetCurrentUpgradeLevelForClass(currentUpgrade.classId);
 
            // Defaults to locked when the service has no current upgrade for the class.
            UpgradeAvailabityStatus availabilityStatus = UpgradeAvailabityStatus.UNAVAILABLE_LOCKED;

            if (currentlyEquippedUpgrade != null) availabilityStatus = entityUpgradeService.GetUpgradeAvailabityStatus(currentUpgrade);

            if (view.deckNameLabel.localizedText != deckCollectionService.currentDeck.deckName) {
                view.deckNameLabel.SetLabel(deckCollectionService.currentDeck.deckName);
            }

            UnitCollectionButtonSelectionView selectionView = button.GetComponent<UnitCollectionButtonSelectionView>();

            if (selectionView != null) 
            {
                selectionView.useInDeckButton.gameObject.SetActive(false);
                selectionView.buttonGrid.Reposition();
            }

            // Swap path: the deck card takes a copy of the inventory selection, marked as deck and
            // in use, then the deck is saved remotely before the views update.
            if (CanEquipUpgrade(currentUpgrade)) 
            {
                UnitCollectionButtonData toSwap = new UnitCollectionButtonData(view.inventoryCollection.GetCurrentButtonData());
                toSwap.collectionType = UnitCollectionType.CollectionTypeDeck;
                toSwap.alreadyInUse = true;
                // Unequip happens before equip so the old class is out of the deck first.
                deckCollectionService.UnequipUnit(currentUpgrade);
                deckCollectionService.EquipUnit(toSwap.entityUpgrade);
                deckCollectionService.SerializeAndUpdateDecksRemotely();
                button.UpdateValues(toSwap);
                view.inventoryCollection.UpdateUnits(false);

                foreach (UnitCollectionButtonView otherButton in view.deckUnitCollection.buttons) 
                {
                    otherButton.SetUsableInDeck(false);
                }

                waitingForEquip = false;

                // Play deck use sound!
                Debug.Log("Playing swap sound");
                // The swap sound info is looked up once and cached in audioInfoSwap.
                audioService.PlayFX(audioInfoSwap != null ?  audioInfoSwap : (audioInfoSwap = audioService.GetAudioInfo(-1591609217)), audioInfoSwap.volume);
            }
            else 
            {
                // No valid swap: the tapped deck card is just previewed and the pending
                // use-in-deck request is dropped.
                OnSelectionDataChange(button.buttonData);

                foreach (UnitCollectionButtonView otherButton in view.deckUnitCollection.buttons) 
                {
                    otherButton.SetUsableInDeck(false);
                }

                // Make sure to revert any "useInDeck" right now since we are trying to add the same class to the deck
                if (view.inventoryCollection.collectionContainer.currentActiveButton != null) 
                {
                    UnitCollectionButtonView selectedButtonView = view.inventoryCollection.collectionContainer.currentActiveButton.GetComponent<UnitCollectionButtonView>();
                    selectedButtonView.useInDeck = false;
                }
            }

        }

        // If the upgrade level is 0 then don't show the name of the unit because its hidden
        private void UpdateUnitName(EntityUpgrade upgrade, bool forceName=false)
        {
            // Level 0 units are hidden behind "?" unless forceName is set.
            if (upgrade.upgradeLevel > 0 || forceName)
            {
                view.currentUnitNameLabel.SetLabel(upgrade.product.name);
            }
            else 
            {
                view.currentUnitNameLabel.SetLabel("?");
            }
        }

        private void SetInitialModel() {
            if (!initialModelShown) 
            {
                // Uses the first Senso class of the current deck; this needs the deck to have at
                // least one entry.
                string selectedClassId = deckCollectionService.currentDeck.sensoClasses[0];
                EntityUpgrade upgrade = entityUpgradeService.GetCurrentUpgradeLevelForClass(selectedClassId);
                string skinId = upgrade.skinId;

                BackgroundScenes.sensoGarage.SetUnit(upgrade.classId, skinId);

                UpdateUnitName(upgrade);

                initialModelShown = true;
            }
        }

        private void OnSelectionDataChange(UnitCollectionButtonData buttonData) 
        {
            EntityUpgrade currentUpgrade = buttonData.entityUpgrade;
            string currentSkinId = currentUpgrade.skinId;

            ConfigurePriceData(currentUpgrade);
            view.SetAssociatedData(buttonData);
            BackgroundScenes.sensoGarage.SetUnit(currentUpgrade.classId, currentSkinId);
            UpdateUnitName(currentUpgrade);
        }

        // If we're clicking on an upgrade, and we're in use and we don't have this upgrade in our decks then we can
        // put it into our deck (replacing the existing upgrade)
        private bool CanEquipUpgrade(EntityUpgrade currentlyEquippedUpgrade) {

            if (currentlyEquippedUpgrade == null || view.inventoryCollection.collectionContainer.currentActiveButton == null) {
                return false;
            }

            UnitCollectionButtonView currButton = view.inventoryCollection.collectionContainer.currentActiveButton.GetComponent<UnitCollectionButtonView>();

            if (!currButton.useInDeck) {
                return false;
            }

            EntityUpgrade tmpUpgrade = view.inventoryCollection.GetCurrentButtonData().entityUpgrade;

            if (tmpUpgrade.classId == currentlyEquippedUpgrade.classId || deckCollectionService.ContainsClass(tmpUpgrade.classId)) {
                return false;
            }

            if ((tmpUpgrade.type == EntityUpgradeType.Senso &&
                currentlyEquippedUpgrade.type == EntityUpgradeType.Senso) ||
                    (tmpUpgrade.type != EntityUpgradeType.Senso && 
                    currentlyEquippedUpgrade.type != EntityUpgradeType.Senso)) {
                return true;
            }

            return false;

        }

        // Enable/Disable rotation and setup rates.
        // Note if you re-enable, make sure that the object you're actually attaching the rotatable
        // script to is active, otherwise this code will fail.
        private void SetTurntableInputEnabled(bool setEnabled) 
        {
            // Without a gesture target there is nothing to register, so both enabling and
            // disabling are skipped.
            if (view.garageInput.gestureDetectable == null) 
            {
                return;
            }

            if (setEnabled) 
            {
                inputService.RegisterForGestures(view.garageInput.gestureDetectable);
            } 
            else 
            {
                inputService.DeregisterForGestures(view.garageInput.gestureDetectable);
            }
        }

        private void OnPreviewUnitUpgrade(EntityUpgrade unit, bool showPreview) 
        {
            // A null upgradedUnit means no preview is shown.
            view.upgradedUnit = (showPreview && unit != null) ? entityUpgradeService.GetNextUpgrade(unit) : null;
        }

        private void OnBackgroundTapped(InputDetectable input) {
            foreach (UnitCollectionView collection in GetAllCollections()) 
            {
                collection.collectionContainer.DeselectAll();
            }

            StopDeckUseFlowShake();
        }

        private void StopDeckUseFlowShake() 
        {
            // Clearing the active inventory button also makes CanEquipUpgrade return false until a
            // new selection.
            view.inventoryCollection.collectionContainer.currentActiveButton = null;

            foreach (UnitCollectionButtonView button in view.deckUnitCollection.buttons)
            {
                button.SetUsableInDeck(false);
            }

            foreach (UnitCollectionButtonView button in view.inventoryCollection.buttons)
            {
                button.useInDeck = false;
                button.UpdateVisuals();
            }

            // Reset so if we tap on a unit in the list, it doesn't auto trigger
            // the setting of the selected button.
            waitingForEquip = false;
        }
    }
}

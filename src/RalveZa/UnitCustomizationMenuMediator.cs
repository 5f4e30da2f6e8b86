/*
 * Drives the unit customization menu. It listens for upgrade, recruit, equip and preview signals
 * and for the view's own buttons, and keeps the info panel's action button in step with the
 * focused skin and the unit class's upgrade state. Nearly every path ends in RefreshPanelState,
 * which reads the current upgrade from the upgrade service each time instead of relying on what
 * the view holds. The config and presenting paths refresh only after the view's Init has set
 * associatedEntityUpgrade. Turntable gestures are registered once config is ready and deregistered
 * on disable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RalveZa
{
    public class UnitCustomizationMenuMediator : ListenerMediator
    {
        [Inject]
        public UnitCustomizationMenuView view { get; set; }

        [Inject]
        public IInputService inputService { get; set; }

        [Inject]
        public IUnitInventoryService unitInventoryService { get; set; }

        [Inject]
        public IEntityUpgradeService entityUpgradeService { get; set; }

        [Inject]
        public IUnitModelFactory unitModelFactory { get; set; }

        [Inject]
        public IUpgradeDataProvider upgradeData { get; set; }

        [Inject]
        public IExperienceDataProvider experienceData { get; set; }

        [Inject]
        public IPurchaseService purchaseService { get; set; }

        [Inject]
        public UnitUpgradedSignal unitUpgradedSignal { get; set; }

        [Inject]
        public UnitRecruitedSignal unitRecruitedSignal { get; set; }

        [Inject]
        public UnitEquippedSignal unitEquippedSignal { get; set; }

        [Inject]
        public PreviewUnitUpgradeButtonClickedSignal previewUnitUpgradeButtonClickedSignal { get; set; }

        protected override void RegisterListeners()
        {
            base.RegisterListeners();

            // Game-wide signals; the upgrade, recruit and equip handlers first drop events that
            // belong to other unit classes or to skins not listed in this menu.
            RegisterListener(unitUpgradedSignal, OnUnitUpgraded);
            RegisterListener(unitRecruitedSignal, OnUnitRecruited);
            RegisterListener(unitEquippedSignal, OnUnitEquipped);
            RegisterListener(previewUnitUpgradeButtonClickedSignal, OnPreviewUnitUpgrade);

            // The view dispatches refreshState from Init and after each skin change, so both of
            // those paths rebuild the panel here.
            RegisterListener(view.refreshState, RefreshPanelState);
            RegisterListener(view.presentable.onPresenting, OnMenuPresenting);
            // Skin navigation, panel expand, menu hiding and zoom toggling go straight to view
            // methods, because they need no service data.
            RegisterListener(view.prevSkinButton.onClickedSignal, view.OnPrevSkinButtonClicked);
            RegisterListener(view.nextSkinButton.onClickedSignal, view.OnNextSkinButtonClicked);
            RegisterListener(view.infoPanel.presentable.onStateChanged, view.OnPanelPresentStateChanged);
            RegisterListener(view.infoPanel.button.onClickedSignal, view.OnInfoPanelExpandClicked);
            RegisterListener(view.presentable.onHiding, view.OnMenuHiding);
            RegisterListener(view.infoPanel.showHidePanelButton.onClickedSignal, view.OnToggleZoomClicked);
            // All three purchase buttons share one handler, which tells them apart by their
            // RecruitUnitButtonView settings and by whether they are actionButton itself.
            RegisterListener(view.infoPanel.actionButton.onClickedSignal, OnButtonClicked);
            RegisterListener(view.infoPanel.secondPriceButton.onClickedSignal, OnButtonClicked);
            RegisterListener(view.infoPanel.thirdPriceButton.onClickedSignal, OnButtonClicked);
        }

        protected override void OnConfigReady()
        {
            base.OnConfigReady();

            // Paired with the deregistration in OnDisable, so turntable gestures reach the view
            // only while this mediator is enabled and configured.
            SetTurntableInputEnabled(true);

            if (view.associatedEntityUpgrade != null)
            {
                // We were already initialized
                RefreshPanelState();
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            SetTurntableInputEnabled(false);
        }

        private void OnUnitUpgraded(UnitUpgradedSignalParams upgradeParams)
        {
            // Upgrades for other unit classes are ignored; a failed upgrade of this class still
            // falls through to the refresh at the end.
            if (view.associatedEntityUpgrade.classId != upgradeParams.entityUpgrade.classId)
            {
                return;
            }

            if (upgradeParams.success)
            {
                // Passing modelUid -1 builds a throwaway model only to find the unit
                // class; the timer expiration written to it is not read again here.
                UnitModel tempUnit = unitModelFactory.CreateUnitModel(upgradeParams.entityUpgrade.entityId, modelUid: -1);

                // If skip upgrade timers is activated, we can set the expiration to 0 so no timer is shown
                tempUnit.timerExpiration = GameProperties.skipUpgradeTimers ? 0 : upgradeParams.unitTimerExpiration;

                // The in-progress check reads the class's current level from the service, not the
                // level carried by the signal.
                EntityUpgrade componentsUpgrade = entityUpgradeService.GetCurrentUpgradeLevelForClass(tempUnit.unitClass);
                UpgradeAvailabityStatus upgradeStatus = entityUpgradeService.GetUpgradeAvailabityStatus(componentsUpgrade);
                bool upgradeInProgress = (upgradeStatus == UpgradeAvailabityStatus.UNAVAILABLE_UPGRADE_INPROGRESS);

                // When the upgrade is not in progress it has completed at once, so the new upgrade
                // becomes the displayed one and the celebration plays.
                if (!upgradeInProgress)
                {
                    view.SetEntityUpgrade(upgradeParams.entityUpgrade, null, upgradeInProgress);
                    view.PlayUpgradeCelebration();
                }
                else
                {
                    // While the upgrade is pending, the old upgrade stays displayed and the
                    // incoming one is passed as the preview, flagged as in progress.
                    view.SetEntityUpgrade(view.associatedEntityUpgrade, upgradeParams.entityUpgrade, upgradeInProgress);
                }
            }

            RefreshPanelState();
        }

        private void OnUnitRecruited(string skinId)
        {
            // Recruit events for skins outside this menu's skin list are ignored.
            if (!view.skinIds.Contains(skinId))
            {
                return;
            }

            view.PlayPurchaseCelebration();
            RefreshPanelState();
        }

        private void OnUnitEquipped(string skinId, bool wasJustRecruited)
        {
            // A null or empty skinId passes this filter, so such an equip event still refreshes
            // the panel.
            if (!String.IsNullOrEmpty(skinId) && !view.skinIds.Contains(skinId))
            {
                return;
            }

            if (!wasJustRecruited)
            {
                // buying a unit triggers equipping, if the skin was just bought, then
                // the purchase animation should have happened instead of the equip animation
                view.PlayEquipCelebration();
            }

            RefreshPanelState();
        }

        private void OnPreviewUnitUpgrade(EntityUpgrade currUpgrade, bool showPreview)
        {
            // Showing a preview relies on SetEntityUpgrade's default upgradeInProgress of false,
            // and this branch does not refresh the panel.
            if (showPreview)
            {
                EntityUpgrade upgradePreviewUnit = entityUpgradeService.GetNextUpgrade(currUpgrade);
                view.SetEntityUpgrade(currUpgrade, upgradePreviewUnit);
            }
            else
            {
                // Hiding the preview restores the displayed upgrade with its real in-progress
                // state, read from the service for the view's class, and then refreshes.
                EntityUpgrade componentsUpgrade = entityUpgradeService.GetCurrentUpgradeLevelForClass(view.associatedEntityUpgrade.classId);
                UpgradeAvailabityStatus upgradeStatus = entityUpgradeService.GetUpgradeAvailabityStatus(componentsUpgrade);
                bool upgradeInProgress = (upgradeStatus == UpgradeAvailabityStatus.UNAVAILABLE_UPGRADE_INPROGRESS);

                view.SetEntityUpgrade(view.associatedEntityUpgrade, null, upgradeInProgress);
                RefreshPanelState();
            }
        }

        private void RefreshPanelState()
        {
            // All state is read from the services on each refresh: the current level, the next
            // level and its inventory entry for the upgrade button, and the availability status
            // that chooses the button mode below.
            EntityUpgrade currEntityUpgrade = entityUpgradeService.GetCurrentUpgradeLevelForClass(view.associatedEntityUpgrade.classId);
            EntityUpgrade nextUpgrade = entityUpgradeService.GetNextUpgrade(currEntityUpgrade);
            UnitInventoryUnitItemData nextUnitInventoryItem = unitInventoryService.unitDataLookup[nextUpgrade.entityId];
            UpgradeAvailabityStatus upgradeStatus = entityUpgradeService.GetUpgradeAvailabityStatus(currEntityUpgrade);

            // We should always be upgraded in some way before refreshing the panel, but if by some quirk that's not the
            // case set the view now.
            if (!view.unitInitialized)
            {
                // In this branch only an upgrade in progress gets a preview, namely the next
                // level, which matches how OnUnitUpgraded shows a pending upgrade.
                bool upgradeInProgress = (upgradeStatus == UpgradeAvailabityStatus.UNAVAILABLE_UPGRADE_INPROGRESS);
                EntityUpgrade upgradePreviewUnit = upgradeInProgress ? entityUpgradeService.GetNextUpgrade(currEntityUpgrade) : null;
                view.SetEntityUpgrade(currEntityUpgrade, upgradePreviewUnit, upgradeInProgress);
            }

            string currentSkinId = view.infoPanel.currentSkinId;
            bool isCurrentSkinOwned = unitInventoryService.IsSkinOwned(currentSkinId);
            // The focused skin counts as equipped when it is the skin stored on the class's
            // current upgrade.
            bool isCurrentSkinEquipped = (currEntityUpgrade.skinId == currentSkinId);
            bool isCurrentSkinLocked = (upgradeStatus == UpgradeAvailabityStatus.UNAVAILABLE_LOCKED);

            // When unit is owned, currentSkinId is valid and productEntryVO can be null
            UnitInventoryItemData unitInventoryItemData = null;

            // Only the failed lookup is logged. With an empty focused skinId the item data stays
            // null, and the null-conditional chain below then passes a null price on.
            if (!String.IsNullOrEmpty(currentSkinId) &&
                !unitInventoryService.skinDataLookup.TryGetValue(currentSkinId, out unitInventoryItemData))
            {
                Debug.LogError(String.Format("Failed to get skin data for skinId: {0}", currentSkinId));
                isCurrentSkinOwned = false;
            }

            // Show/Hide components
            view.infoPanel.timerLabel.gameObject.SetActive(false);
            view.infoPanel.lockedContainer.gameObject.SetActive(false);
            view.infoPanel.noUpgradeAvailableLabel.gameObject.SetActive(false);
            view.infoPanel.HideMultiRecruitButton();

            // Before this chain runs, the timer, locked and no-upgrade elements and the
            // multi-recruit button are hidden, so only what the chosen branch sets stays visible.
            // The order matters: a locked class shows the lock whatever the skin, ownership then
            // chooses between equip and recruit, and only an owned, equipped skin reaches the
            // upgrade statuses. A status that matches none of the branches sets no button mode.
            if (isCurrentSkinLocked)
            {
                // The unlock level is looked up by a feature key made of feature_unit_ followed by
                // the class id.
                long levelToUnlock = experienceData.LevelForFeatureUnlock("feature_unit_" + currEntityUpgrade.classId);
                view.infoPanel.SetLocked(levelToUnlock);
            }
            else if (isCurrentSkinOwned && !isCurrentSkinEquipped)
            {
                view.infoPanel.SetButtonToEquip();
            }
            else if (!isCurrentSkinOwned)
            {
                Dictionary<string, int> priceDictionaryOptions = unitInventoryItemData?.productEntryVO?.price;
                // With multiple prices, the dictionary is split and the first two parts become the
                // two price options, each validated on its own.
                if (purchaseService.HasMultiplePrices(priceDictionaryOptions))
                {
                    List<Dictionary<string, int>> splitPrices = purchaseService.SplitPrices(priceDictionaryOptions);
                    bool priceOptionOneValid = purchaseService.ValidatePayment(splitPrices[0]);
                    bool priceOptionTwoValid = purchaseService.ValidatePayment(splitPrices[1]);
                    view.infoPanel.SetupMultiPriceButton(splitPrices[0], priceOptionOneValid, splitPrices[1], priceOptionTwoValid);
                }
                else
                {
                    bool validPayment = purchaseService.ValidatePayment(priceDictionaryOptions);
                    view.infoPanel.SetButtonToRecruit(priceDictionaryOptions, validPayment);
                }
            }
            else if (upgradeStatus == UpgradeAvailabityStatus.UNAVAILABLE_CORP_LEVEL)
            {
                // Example: if the service reports 4 as required for the next upgrade, the panel is
                // given 5.
                view.infoPanel.SetInsufficientCorpLevel(entityUpgradeService.GetCorpLevelRequired(nextUpgrade) + 1); // next corp rank
            }
            else if (upgradeStatus == UpgradeAvailabityStatus.UNAVAILABLE_UNIT_MAXLEVEL)
            {
                view.infoPanel.SetUnitMaxLevel();
            }
            else if (upgradeStatus == UpgradeAvailabityStatus.UNAVAILABLE_COST)
            {
                // Both upgrade modes show the next level's inventory item and differ only in the
                // sufficient-funds flag.
                view.infoPanel.SetButtonToUpgrade(nextUnitInventoryItem, hasSufficientFunds: false);
            }
            else if (upgradeStatus == UpgradeAvailabityStatus.AVAILABLE)
            {
                view.infoPanel.SetButtonToUpgrade(nextUnitInventoryItem, hasSufficientFunds: true);
            }
        }

        private void OnMenuPresenting()
        {
            // The scene may have been hidden by the view's OnMenuHiding; when it is shown again it
            // jumps to the focused skin without animation, so the menu reopens on the same unit.
            if (view.scene != null && !view.scene.isVisible)
            {
                view.scene.SetVisibility(true);
                view.scene.SelectSkin(view.skinIds[view.focussedSkinIndex], animated: false);
            }

            // Menu re-opened, make sure to refresh the state
            if (view.associatedEntityUpgrade != null)
            {
                // associatedEntityUpgrade stays null until the view's Init has run, and
                // RefreshPanelState needs its classId.
                RefreshPanelState();
            }
        }

        private void SetTurntableInputEnabled(bool setEnabled)
        {
            if (setEnabled)
            {
                // Registration and deregistration use the same gestureDetectable instance from the
                // view.
                inputService.RegisterForGestures(view.turntableInput.gestureDetectable);
            }
            else
            {
                inputService.DeregisterForGestures(view.turntableInput.gestureDetectable);
            }
        }

        private void OnButtonClicked(BasicButtonView buttonView)
        {
            // Only enabled RecruitUnitButtonView buttons are acted on; any other button routed
            // here does nothing.
            RecruitUnitButtonView buttonComp = buttonView.GetComponent<RecruitUnitButtonView>();
            if (buttonComp != null && buttonComp.enabled)
            {
                // A button that does not send the recruit signal works as a toggle that opens or
                // closes the multi-recruit price options.
                if (!buttonComp.sendRecruitSignal)
                {
                    if (view.infoPanel.IsMultiRecruitButtonActive())
                    {
                        view.infoPanel.HideMultiRecruitButton();
                    }
                    else
                    {
                        view.infoPanel.ShowMultiRecruitButton();
                    }
                }
                // the multi price button hides itself to avoid error-spam, the main action button hides &
                // disables itself to avoid double-click issues
                else if (buttonComp.hideOnClick && view.infoPanel.actionButton != buttonView)
                {
                    // the multi price button hides itself to avoid error-spam, the main action button hides
                    // and disables itself to avoid double-click issues
                    view.infoPanel.HideMultiRecruitButton();
                    view.infoPanel.actionButton.SetButtonEnabled(false);
                    view.infoPanel.actionButton.presentableView.HideView(force: false, completedCallback: null);
                }
            }
        }
    }
}

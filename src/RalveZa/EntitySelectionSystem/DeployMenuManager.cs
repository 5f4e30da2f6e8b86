/*
 * Passes deploy-menu picks from the selection provider on to whatever code registered through
 * ShowDeployMenu. Init subscribes to the factory-unit and super-power signals. A factory-unit pick
 * restarts the tile click manager, opens the selected building's mediator when a building is
 * selected, shows the unit's info and forwards the unit on onUnitSelected. A super-power pick
 * looks up the controlling player's configured component on the building's superpower slot and
 * forwards it on onSuperSelected. CleanUp unsubscribes and replaces both outgoing signals, which
 * drops every callback registered since the last reset.
 */
using strange.extensions.signal.impl;
using System;
using System.Collections;
using UnityEngine;

namespace RalveZa.EntitySelectionSystem
{
    public class DeployMenuManager : MoveOrActionManager
    {
        /// <summary>
        /// Outgoing signals; listeners come from ShowDeployMenu and are removed one pair at a time
        /// by HideDeployMenu, or all at once by CleanUp.
        /// </summary>
        private Signal<UnitModel> onUnitSelected = new Signal<UnitModel>();
        private Signal<BaseSuperPowerComponentModel> onSuperSelected = new Signal<BaseSuperPowerComponentModel>();

        private bool showingDeployMenu;
        private Coroutine queuedFactoryUnitCoroutine;

        [Inject]
        public ICurrentMatchService currentMatchService { get; set; }

        [Inject]
        public IUnitModelFactory unitModelFactory { get; set; }

        [Inject]
        public IPlayerCommandService playerCommandService { get; set; }

        [Inject]
        public IGameObjectService<BuildingModel> buildingGameObjectService { get; set; }


        public DeployMenuManager() : base()
        {
        }

        /// <summary>
        /// Subscribes directly here rather than through AddListeners; CleanUp removes the same two
        /// listeners.
        /// </summary>
        public override void Init()
        {
            base.Init();

            blackboard.selectionProvider.factoryUnitSelectedSignal.AddListener(OnFactoryUnitSelected);
            blackboard.selectionProvider.superPowerActivatedSignal.AddListener(OnSuperPowerSelected);
        }

        public override void CleanUp()
        {
            base.CleanUp();

            blackboard.selectionProvider.factoryUnitSelectedSignal.RemoveListener(OnFactoryUnitSelected);
            blackboard.selectionProvider.superPowerActivatedSignal.RemoveListener(OnSuperPowerSelected);

            // When the flag is set, HideDeployMenu also cleans up componentActionsManager and
            // dispatches hideFactoryActionsSignal.
            if (showingDeployMenu)
            {
                HideDeployMenu();
            }

            // Reset
            onUnitSelected = new Signal<UnitModel>();
            onSuperSelected = new Signal<BaseSuperPowerComponentModel>();
        }

        /// <summary>
        /// Only registers the two callbacks and returns true in every case; nothing is displayed
        /// here.
        /// </summary>
        public bool ShowDeployMenu(Action<UnitModel> callback, Action<BaseSuperPowerComponentModel> superCallback)
        {
            onUnitSelected.AddListener(callback);
            onSuperSelected.AddListener(superCallback);

            return true;
        }

        /// <summary>
        /// The signal delivers a unit class id, which the controlling player's match settings map
        /// to a data ref id; that id picks the component on the building's attachment. Throws if
        /// the player or class id is not in the settings, or if no building is selected.
        /// </summary>
        private void OnSuperPowerSelected(string superClassId){
            // CleanUp followed by Init restarts the tile click manager before this pick is
            // handled.
            blackboard.tileClickManager.CleanUp();
            blackboard.tileClickManager.Init();

            string controllingPlayerId = blackboard.selectionProvider.controllingPlayer.id;
            var playerMatchSettings = currentMatchService.currentMatch.settings.playerMatchSettings;

            var unitClasseIdToUnitDefIds = playerMatchSettings[controllingPlayerId].unitClassIdToUnitDataRefs;
            string superId = unitClasseIdToUnitDefIds[superClassId];

            // This might need to be moved elsewhere, if we need to show building info before showing deploy menu
            BuildingModel building = blackboard.selectionProvider.selectedBuilding;
            
            // Find returns null when the building has no SUPERPOWER slot, and the next line then
            // throws.
            AttachmentSlot attachmentSlot = building.associatedUnitBuilding.attachmentSlots.Find(slot => slot.slotType == AttachmentSlotType.SUPERPOWER);
            
            // Component actions are built from the attachment's components before the super
            // callback runs.
            blackboard.componentActionsManager.InitializeUnitComponentActions(attachmentSlot.attachment.components);
            
            // The cast throws InvalidCastException if the matching component is not a
            // BaseSuperPowerComponentModel; if no component matches, null is dispatched.
            BaseSuperPowerComponentModel superComponent = (BaseSuperPowerComponentModel)attachmentSlot.attachment.components.Find(comp => comp.id == superId);
            onSuperSelected.Dispatch(superComponent);
        }

        private void OnFactoryUnitSelected(UnitModel unit)
        {
            FactoryUnitSelected(unit);
        }

        /// <summary>
        /// Waits one frame at a time until the command service reports idle, then handles the pick
        /// the same way as the direct path.
        /// </summary>
        private IEnumerator OnFactoryUnitSelectedCoroutine(UnitModel unit)
        {
            while (!playerCommandService.IsIdle())
            {
                yield return null;
            }

            FactoryUnitSelected(unit);
        }

        private void FactoryUnitSelected(UnitModel unit)
        {
            blackboard.tileClickManager.CleanUp();
            blackboard.tileClickManager.Init();
            
            // This might need to be moved elsewhere, if we need to show building info before showing deploy menu
            BuildingModel building = blackboard.selectionProvider.selectedBuilding;
            
            // With no selected building the mediator step is skipped, and only the info panel and
            // dispatch happen.
            if (building != null){
                GameObject selectedBuildingGo = buildingGameObjectService.GetGameObject(building, false);
                BuildingMediator selectedBuildingMed = selectedBuildingGo.GetComponent<BuildingMediator>();
                selectedBuildingMed.Open();
            }

            blackboard.infoPanelManager.ShowUnitInfo(unit);

            onUnitSelected.Dispatch(unit);
        }

        /// <summary>
        /// Removes only the given delegates, then hides whether or not showingDeployMenu is set.
        /// </summary>
        public void HideDeployMenu(Action<UnitModel> callback, Action<BaseSuperPowerComponentModel> superCallback)
        {
            onUnitSelected.RemoveListener(callback);
            onSuperSelected.RemoveListener(superCallback);

            HideDeployMenu();
        }

        private void HideDeployMenu()
        {
            showingDeployMenu = false;

            blackboard.componentActionsManager.CleanUp();

            blackboard.selectionProvider.hideFactoryActionsSignal.Dispatch(true);
        }
    }
}

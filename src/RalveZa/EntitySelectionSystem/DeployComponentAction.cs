/*
 * Runs the deploy phase. Init opens the deploy menu with callbacks for picking a unit or a super
 * power; if the menu opens, it disables the end-turn button, sets the deploy flags and listens for
 * commands starting. Picking a unit resets the visuals and any running super power, then creates a
 * preview unit if funds allow. Picking a super power hands control to the matching super power
 * component action. When a command begins, the unit is kept and the menu is hidden.
 */
namespace RalveZa.EntitySelectionSystem {
    public class DeployComponentAction : ComponentAction<DeployComponentModel> {
        [Inject]
        public SetEndTurnButtonActiveSignal setEndTurnButtonActiveSignal { get; set; }

        [Inject]
        public SuperPowerDeactivateIndicatorSignal superPowerDeactivateIndicatorSignal { get; set; }

		[Inject]
		public IAudioService audioService { get; set; }

        /// <summary>
        /// The super power action now in control; cleared when a unit is picked and in CleanUp.
        /// </summary>
        private IBaseSuperPowerComponentAction executingSuperPowerComponentAction;

        private static AudioInfoVO audioInfo;

        public DeployComponentAction() { }

        public override void Init() {

            base.Init();

            // Flags and the command listener are only set when ShowDeployMenu returns true.
            if (blackboard.deployManager.ShowDeployMenu(OnUnitSelected, OnSuperSelected)) {
                
                setEndTurnButtonActiveSignal.Dispatch(false);

                blackboard.isDeployMode = true;
                blackboard.isSensoDeploy = true;
                blackboard.isUnitBeingPreviewed = false;

                blackboard.commandManager.onCommandBegunExecuting.AddListener(OnUnitCommandExecuted);
            }
        }

        public override void CleanUp() {
            base.CleanUp();
            blackboard.isDeployMode = false;
            blackboard.isSensoDeploy = false;
            blackboard.isUnitBeingPreviewed = false;

            blackboard.commandManager.onCommandBegunExecuting.RemoveListener(OnUnitCommandExecuted);
            executingSuperPowerComponentAction = null;
        }

        private void OnUnitSelected(UnitModel unitModel) {

            ResetVisualManagers();
            superPowerDeactivateIndicatorSignal.Dispatch();

            blackboard.tileClickManager.ClearTileListeners();

            blackboard.unitManager.CleanUp();
            // A running super power is cleaned up, which removes its confirmation listener before
            // a unit takes over.
            if (executingSuperPowerComponentAction != null) {
                executingSuperPowerComponentAction.CleanUp();
                executingSuperPowerComponentAction = null;
            }

            var player = blackboard.selectionProvider.controllingPlayer;
            // Funds must cover deployCost; for example, 300 funds against a cost of 400 leaves no
            // unit and clears the unit's component actions.
            if (player.funds >= unitModel.deployCost) {
                blackboard.unitManager.CreateDeployUnit(unitModel);
                blackboard.componentActionsManager.InitializeUnitComponentActions();
                blackboard.isUnitBeingPreviewed = true;
            } else {
                blackboard.unitManager.CleanUp();
                blackboard.componentActionsManager.CleanUpUnitComponentActions();
            }
        }

        private void OnSuperSelected(BaseSuperPowerComponentModel superPower) {
            ResetVisualManagers();
            // Takes the first active component action whose type matches the super power, and
            // IsAssociatedComponent also binds it. A match that is not a super power action casts
            // to null, and nothing happens.
            IBaseSuperPowerComponentAction action = blackboard.componentActionsManager.activeUnitComponentActions.Find(compAction => compAction.IsAssociatedComponent(superPower)) as IBaseSuperPowerComponentAction;
            if (action != null) {
                executingSuperPowerComponentAction = action;
                executingSuperPowerComponentAction.SetActiveComponent(superPower.id);
                executingSuperPowerComponentAction.OnSuperPowerActivated();
            }
        }

        private void ResetVisualManagers() {
            blackboard.unitManager.CleanUp();
            blackboard.movementPathManager.ClearMovementPath();
            blackboard.reticleVisualsManager.CleanUp();
            blackboard.unitRangeViewManager.CleanUp();
        }

        private void OnUnitCommandExecuted() {

            // With a super power running, its tile listeners and unit are cleared before the unit
            // is kept.
            if (executingSuperPowerComponentAction != null) {
                blackboard.tileClickManager.ClearTileListeners();
                blackboard.unitManager.CleanUp();
            }

            blackboard.unitManager.KeepUnit();
            blackboard.deployManager.HideDeployMenu(OnUnitSelected, OnSuperSelected);

            if (blackboard.isSensoDeploy) {
                setEndTurnButtonActiveSignal.Dispatch(true);
            }
        }
    }
}

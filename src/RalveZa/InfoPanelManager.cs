/*
 * Shows the info panel for the current selection and records what kind of panel it shows. Unless
 * skipInit is set, Init picks, in this order, the selected unit, the selected building's
 * associated unit, or the selected loot. CleanUp hides the panel only when something was shown.
 * Each show call clears the reticle damage preview first.
 */
namespace RalveZa
{
    using RalveZa.EntitySelectionSystem;

    public class InfoPanelManager : MoveOrActionManager
    {
        private enum InfoState
        {
            None,
            Unit,
            Building,
            Loot
        }

        /// <summary>
        /// None means this manager has shown no panel since the last CleanUp, so CleanUp dispatches
        /// no hide.
        /// </summary>
        private InfoState currentInfoState;

        public bool skipInit;

        public InfoPanelManager() : base()
        {
        }

        public override void Init()
        {
            if (skipInit)
                return;

            // Priority is unit, then building, then loot; only the first that is not null is
            // shown.
            if (blackboard.selectionProvider.selectedUnit != null)
            {
                blackboard.infoPanelManager.ShowUnitInfo(blackboard.selectionProvider.selectedUnit);
            }
            else if (blackboard.selectionProvider.selectedBuilding != null)
            {
                ShowUnitInfo(blackboard.selectionProvider.selectedBuilding.associatedUnitBuilding);
            }
            else if (blackboard.selectionProvider.selectedLoot != null)
            {
                ShowLootInfo(blackboard.selectionProvider.selectedLoot);
            }
        }

        public override void CleanUp()
        {
            if (currentInfoState != InfoState.None)
            {
                HidePanel();
                currentInfoState = InfoState.None;
            }
        }

        public void ShowUnitInfo(UnitModel unit)
        {
            blackboard.reticleVisualsManager.ClearDamagePreview(true);

            blackboard.selectionProvider.showUnitInfoSignal.Dispatch(unit);

            // Buildings arrive here as units, so isBuilding decides between the Building and Unit
            // states.
            currentInfoState = unit.isBuilding ? InfoState.Building : InfoState.Unit;
        }

        public void HidePanel()
        {
            blackboard.selectionProvider.hideUnitInfoSignal.Dispatch();
        }

        public void ShowLootInfo(LootModel lootModel)
        {
            blackboard.reticleVisualsManager.ClearDamagePreview(true);

            blackboard.selectionProvider.showUnitInfoLootSignal.Dispatch(lootModel);
            currentInfoState = InfoState.Loot;
        }
    }
}

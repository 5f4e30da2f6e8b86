/*
 * Keeps one shared instance of each of eight component actions and activates the ones whose
 * components the current unit or selected building has. Setup builds the instances once. Init
 * fills two separate active lists, one for the unit and one for the building, and then shows the
 * action menu. CleanUp calls CleanUp on every active action and empties both lists. The injection
 * binder must be set before Setup, and Setup must run before Init.
 */
namespace RalveZa
{
    using System.Collections.Generic;
    using System.Linq;

    using strange.extensions.injector.api;
    using UnityEngine;
    using RalveZa.EntitySelectionSystem;

    /// <summary>
    /// Holds one shared instance of each component action and switches on the ones matching the
    /// selected unit's or building's components.
    /// </summary>
    public class ComponentActionsManager : MoveOrActionManager
    {

        /// <summary>
        /// These are filled once in Setup. Their order is the order in which matches are tested, so
        /// it sets the order actions join an active list for each component.
        /// </summary>
        private List<IComponentAction> allComponentActions = new List<IComponentAction>();
        /// <summary>
        /// The same shared instance can sit in this list and in the building list at once, because
        /// SetActiveComponentActions only checks the list it is filling for duplicates.
        /// </summary>
        public List<IComponentAction> activeUnitComponentActions = new List<IComponentAction>();
        public List<IComponentAction> activeBuildingComponentActions = new List<IComponentAction>();

        /// <summary>
        /// AddNewComponentAction uses this binder, so it must be injected before Setup is called.
        /// </summary>
        [Inject(GameSceneInjection.INJECTION_BINDER)]
        public ICrossContextInjectionBinder injectionBinder { get; set; }

        /// <summary>
        /// Each call appends eight new instances, since allComponentActions is never cleared.
        /// </summary>
        public override void Setup(UnitActionSystemController bb)
        {
            base.Setup(bb);

            allComponentActions.Add(AddNewComponentAction<MoveComponentAction>(bb));
            allComponentActions.Add(AddNewComponentAction<DeployComponentAction>(bb));
            allComponentActions.Add(AddNewComponentAction<AttackComponentAction>(bb));
            allComponentActions.Add(AddNewComponentAction<LoadComponentAction>(bb));
            allComponentActions.Add(AddNewComponentAction<UnloadComponentAction>(bb));
            allComponentActions.Add(AddNewComponentAction<SuperPowerHqLaserComponentAction>(bb));
            allComponentActions.Add(AddNewComponentAction<SuperPowerTeleportComponentAction>(bb));
            allComponentActions.Add(AddNewComponentAction<SuperPowerBombComponentAction>(bb));
        }

        private T AddNewComponentAction<T>(UnitActionSystemController bb) where T : IComponentAction, new()
        {
            // The new() constraint is what allows each action type to be built here without
            // arguments.
            var comp = new T();
            // Inject before Setup so the action's injected services are already set when Setup
            // runs.
            injectionBinder.injector.Inject(comp);
            comp.Setup(bb);
            return comp;
        }

        public override void Init()
        {
            base.Init();

            // Each Initialize method cleans up its own list first, so a repeated Init rebuilds the
            // lists rather than appending to them.
            InitializeUnitComponentActions();
            InitializeBuildingComponentActions();
        }

        public override void CleanUp()
        {
            base.CleanUp();

            CleanUpUnitComponentActions();
            CleanUpBuildingComponentActions();
        }

        public void InitializeUnitComponentActions()
        {
            // Cleaning up first means a selection change replaces the unit's actions instead of
            // adding to the old ones.
            CleanUpUnitComponentActions();

            UnitModel unit = blackboard.unitManager.currentUnit;
            // Actions are offered only for a unit the controlling player owns that is not
            // exhausted. The menu is still shown afterward, which may show actions added
            // elsewhere.
            if (unit != null && unit.owner == blackboard.selectionProvider.controllingPlayer && !unit.isExhausted())
            {
                // Store unit location.
                blackboard.unitPathAndLocationManager.StoreUnitLocation();

                // ToList turns the components into the List that the public overload takes.
                List<ComponentModel> components = blackboard.unitManager.currentUnit.GetComponents().ToList();

                InitializeUnitComponentActions(components);

                blackboard.reticleVisualsManager.SetAttackPreviewIcons(unit, null);
            }

            // This runs on both branches. ShowActionMenu does nothing when the menu has no
            // actions.
            blackboard.actionMenuManager.ShowActionMenu();
        }

        public void InitializeUnitComponentActions(List<ComponentModel> componentModels)
        {
            // Unlike the parameterless version, this overload applies no owner or exhaustion
            // checks and does not show the menu.
            SetActiveComponentActions(componentModels, activeUnitComponentActions);
        }

        public void CleanUpUnitComponentActions()
        {
            foreach (var componentActions in activeUnitComponentActions)
            {
                componentActions.CleanUp();
            }
            activeUnitComponentActions.Clear();
        }

        private void InitializeBuildingComponentActions()
        {
            CleanUpBuildingComponentActions();

            BuildingModel building = blackboard.selectionProvider.selectedBuilding;
            // Unlike units, buildings are not checked for exhaustion.
            if (building != null && building.owner == blackboard.selectionProvider.controllingPlayer)
            {
                SetActiveComponentActions(building.associatedUnitBuilding.GetComponents(), activeBuildingComponentActions);
            }

            blackboard.actionMenuManager.ShowActionMenu();
        }

        public void CleanUpBuildingComponentActions()
        {
            foreach (var componentActions in activeBuildingComponentActions)
            {
                componentActions.CleanUp();
            }

            activeBuildingComponentActions.Clear();
        }

        public void InitializeSupersComponents(BuildingModel building)
        {
            // Only super-power components are activated, and any other building actions are
            // dropped first.
            CleanUpBuildingComponentActions();

            if (building != null)
            {
                // OfType widens the super-power components to the ComponentModel element type that
                // SetActiveComponentActions takes. Unlike InitializeBuildingComponentActions,
                // there is no owner check here and the menu is not shown.
                SetActiveComponentActions(building.associatedUnitBuilding.GetComponents<BaseSuperPowerComponentModel>().OfType<ComponentModel>(), activeBuildingComponentActions);
            }
        }

        private void SetActiveComponentActions(IEnumerable<ComponentModel> componentModels, List<IComponentAction> componentActionList)
        {
            // Each shared action appears at most once per list even if several components match
            // it. The first matching component decides when Init runs, and Init runs only once per
            // activation.
            foreach (ComponentModel componentModel in componentModels)
            {
                foreach (IComponentAction componentAction in allComponentActions)
                {
                    // For example, if two components both match MoveComponentAction, the first one
                    // adds it and runs Init, and the second is skipped here.
                    if (componentActionList.Contains(componentAction))
                    {
                        continue;
                    }

                    if (componentAction.IsAssociatedComponent(componentModel))
                    {
                        componentActionList.Add(componentAction);
                        // The action is added to the list before its Init runs, so it is already
                        // listed as active during Init.
                        componentAction.Init();
                    }
                }
            }
        }
    }
}

/*
 * Selected state of the enabled sub-machine, run as a component. On enter it prepares the unit
 * action managers; for the selected unit, or the unit behind a selected building, it shows aura
 * tiles to the local owner and sets attack preview icons. On exit it hides auras, cleans up the
 * managers and refreshes each controlling-player unit's ready indicator from whether it can move.
 */
using UnityEngine;

namespace RalveZa.EntitySelectionSystem
{
	public class EntitySelectionEnabledSelectedState : MonoBehaviourState<EntitySelectionBlackboard>
	{
		[Inject]
		public UnitActionSystemController unitActionSystemController { get; set; }

		[Inject]
		public SetAuraTilesVisibleSignal setAuraTilesVisibleSignal { get; set; }

		[Inject]
		public IUnitIndicatorsService unitIndicatorsService { get; set; }

		[Inject]
		public IMatchPlayers matchPlayers { get; set; }

		public override void OnEnter(StateTransitionData transitionData)
		{
			base.OnEnter(transitionData);
			var unit = data.selectedUnit;
			// A selected unit takes precedence; a building only supplies its associated unit,
			// which may itself be null.
			if (unit == null && data.selectedBuilding != null) unit = data.selectedBuilding.associatedUnitBuilding;

			unitActionSystemController.InitManagers(true);
			if (unit != null)
			{
				if (unit.owner == matchPlayers.localPlayer) setAuraTilesVisibleSignal.Dispatch(unit, true);
				unitActionSystemController.reticleVisualsManager.SetAttackPreviewIcons(unit, null);
			}
		}

		public override void OnExit(StateTransitionData transitionData)
		{
			base.OnExit(transitionData);
			setAuraTilesVisibleSignal.Dispatch(null, false);
			// Any non-null target state counts as moving to a different unit for the manager
			// cleanup.
			var isTransitioningToDifferentUnit = transitionData.toState != null;
			unitActionSystemController.CleanUpManagers(true, isTransitioningToDifferentUnit);
			foreach (var unit in data.controllingPlayer.units) unitIndicatorsService.SetUnitReadyState(unit, unit.canMove());
		}
	}
}

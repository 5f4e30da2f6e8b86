/*
 * Opens the unit customization menu for the injected upgrade's unit class, shown over the garage
 * background scene. It finds the owned unit and keeps the sorted skin ids that are shop skins with
 * a visual for that unit. It then readies the scene and pushes the customization view as a modal.
 * A cached view is initialized before the push; otherwise the view returned by the push is
 * initialized. Either way the scene is shown and the info panel presented once the push completes.
 */
using System.Linq;
using strange.extensions.command.impl;

namespace RalveZa
{
	public class CustomizeUnitCommand : Command
	{
		public CustomizeUnitCommand(){}

		[Inject]
		public EntityUpgrade paramEntityUpgrade { get; set; }

		[Inject]
		public INavigationService navigationService { get; set; }

		[Inject]
		public IUnitInventoryService unitInventoryService { get; set; }

		[Inject]
		public IUnitPrefabService unitPrefabService { get; set; }

		[Inject]
		public IUIPrefabService uiPrefabService { get; set; }

		public override void Execute()
		{
			// Indexing throws if the class id is not among the owned units.
			var unit = unitInventoryService.ownedUnits[paramEntityUpgrade.classId];
			var shopSkinIds = unitInventoryService.sortedSkinIds
				.Where(id => unit.UnitVo.visual_ids.ContainsKey(id) && unitInventoryService.IsShopSkin(id))
				.ToArray();

			// An empty selection only logs a warning; the scene still receives the empty value and
			// shows the default skin.
			if (string.IsNullOrEmpty(unit.selectedOrDefaultSkin)) Logger.Warning($"{unit.unitClass} doesn't have a skin selected. The default skin will be shown.");

			IUnitCustomizationScene scene = BackgroundScenes.sensoGarage;
			scene.SetVisibility(true);
			scene.SetUnit(unit, unit.selectedOrDefaultSkin, shopSkinIds, unitInventoryService.skinDataLookup, unitPrefabService);
			// The scene always starts unzoomed, and its current visibility is passed along with
			// that setting.
			scene.SetZoomedModeActive(false, scene.isVisible);

			var customizationView = uiPrefabService.GetViewById<UnitCustomizationMenuView>(ViewId.UNIT_CUSTOMIZATION);
			// Shared completion for both push paths; it reads customizationView when it runs, so
			// in the second path the assignment inside the callback is what lets the info panel be
			// presented.
			System.Action customizationViewPresent = () => {
				scene.SetVisibility(true);
				if (customizationView != null) {
					customizationView.infoPanel.PresentViews();
				}
			};

			if (customizationView != null) {
				customizationView.Init(paramEntityUpgrade, shopSkinIds, scene);
				navigationService.PushModalView(ViewId.UNIT_CUSTOMIZATION).Then(customizationViewPresent);
			} else {
				navigationService.PushModalView<UnitCustomizationMenuView>(ViewId.UNIT_CUSTOMIZATION).Then((view) => {
					customizationView = view;
					customizationView.Init(paramEntityUpgrade, shopSkinIds, scene);
					customizationViewPresent();
				});
			}
		}
	}
}

/*
 * Connects the unit info HUD view to game signals and to the view's more-info click, and routes
 * each into the view. Showing a unit flags it as an enemy when another player owns it, passes it
 * to the view and makes the view visible. The more-info path wraps an EntityUpgrade in a
 * UnitCollectionButtonData. That upgrade is the superpower currently shown, a unit upgrade built
 * from the shown unit's id, or the current upgrade level of a deck card found by a tracked event
 * id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace RalveZa
{
	public class HudUnitInfoMediator : ListenerMediator
	{
		[Inject]
		public HudUnitInfoView view { get; set; }

		[Inject]
		public ShowUnitInfoSignal showUnitInfoSignal { get; set; }

		[Inject]
		public ShowUnitInfoForTileSignal showUnitInfoForTileSignal { get; set; }

		[Inject]
		public ShowUnitMoreInfoSignal showUnitMoreInfoSignal { get; set; }

		[Inject]
		public HideUnitInfoSignal hideUnitInfoSignal { get; set; }

		[Inject]
		public ShowSuperPowerInfoSignal showSuperPowerInfoSignal { get; set; }

		[Inject]
		public IRarityColorService rarityColorService { get; set; }

		[Inject]
		public IAuraService auraService { get; set; }

		[Inject]
		public ILootDataProvider lootData { get; set; }

		[Inject]
		public IMatchPlayers matchPlayers { get; set; }

		[Inject]
		public ISuperPowersService superPowersService { get; set; }

		[Inject]
		public ICurrentMatchService currentMatchService { get; set; }

		[Inject]
		public IEntityUpgradeService entityUpgradeService { get; set; }

		[Inject]
		public IRewardsService achievementService { get; set; }

		[Inject]
		public ShowMoreInfoBasedOnEventSignal showMoreInfoBasedOnEventSignal { get; set; }

		protected override void RegisterListeners()
		{
			base.RegisterListeners();

			RegisterListener(showUnitInfoSignal, OnShowUnitInfo);
			RegisterListener(showUnitInfoForTileSignal, OnShowUnitInfoForTile);
			RegisterListener(showUnitMoreInfoSignal, OnShowUnitMoreInfo);
			RegisterListener(hideUnitInfoSignal, OnHideUnitInfo);
			RegisterListener(showSuperPowerInfoSignal, OnShowSuperpowerInfo);

			// Reads view.moreInfoInputDetectable at registration time, so the injected view must
			// already be set when listeners are registered.
			RegisterListener(view.moreInfoInputDetectable.inputClickSignal, OnMoreInfoClicked);
			RegisterListener(showMoreInfoBasedOnEventSignal, ShowInfoBasedOnTrackedEvent);
		}

		void OnShowUnitInfo(UnitModel unit)
		{
			UpdateUnit(unit);
		}

		void OnShowUnitInfoForTile(UnitModel unit, TileModel tile)
		{
			UpdateUnit(unit, tile);
		}

		void OnHideUnitInfo()
		{
			view.SetVisualMode(false, true);
		}

		/// <summary>
		/// Requesting more info for a unit refreshes the panel exactly as a plain show does.
		/// </summary>
		void OnShowUnitMoreInfo(UnitModel unit)
		{
			UpdateUnit(unit);

		}

		void OnShowSuperpowerInfo(EntityUpgrade entityUpgrade)
		{
			view.SetSuperpower(entityUpgrade);
			view.SetVisualMode(true, true);
		}

		void OnMoreInfoClicked(InputDetectable input)
		{
			// A superpower set through OnShowSuperpowerInfo takes precedence. Otherwise an upgrade
			// is created from the shown unit's id, which needs view.unitModel to be set.
			var entityUpgrade = view.currentSuper ?? entityUpgradeService.CreateUnitUpgrade(view.unitModel.id);
			ShowMoreInfoForEntity(entityUpgrade);
		}
		
		
		void ShowInfoBasedOnTrackedEvent(string trackEventId)
		{
			// Stays empty unless a card matches. It is then passed as is to
			// GetCurrentUpgradeLevelForClass.
			string className = String.Empty;

			var deck = currentMatchService.currentMatch.settings.playerMatchSettings[matchPlayers.localPlayer.id].unitDeck;
			List<string> cards = new List<string>();
			cards.AddRange(deck.unitClasses);
			cards.AddRange(deck.supers);

			// Scans unit classes first and then supers. The last card with a prerequisite event
			// equal to trackEventId wins, because the loop keeps overwriting className.
			foreach (string cardId in cards)
			{
				List<AchievementVO> achievements = achievementService.UnitAchievements(cardId);
				foreach (AchievementVO element in achievements)
				{
					foreach (AchievementPrerequisiteEventVO evt in element.prerequisite_events)
					{
						if (evt.event_id == trackEventId)
						{
							className = cardId;
						}
					}
				}
			}

			var entity = entityUpgradeService.GetCurrentUpgradeLevelForClass(className);
			ShowMoreInfoForEntity(entity);
		}

		void ShowMoreInfoForEntity(EntityUpgrade entity)
		{
			UnitCollectionButtonData buttonData = new UnitCollectionButtonData();
			buttonData.entityUpgrade = entity;
			buttonData.rarityColors = rarityColorService.GetRarityColors(entity.rarityId);

			// Turns on the handler's parent when the handler is inactive in the hierarchy, so the
			// more-info panel can appear.
			if (view.moreInfoHandler.gameObject.activeInHierarchy == false) view.moreInfoHandler.transform.parent.gameObject.SetActive(true);
			bool showShowcaseToggle = true;
			// The showcase toggle defaults to shown. For a displayed unit with no superpower, it
			// is hidden for buildings and for units owned by another player. For example, an
			// unowned non-building unit keeps it.
			if (view.unitModel != null && view.currentSuper == null)
			{
				showShowcaseToggle = !view.unitModel.isBuilding && (view.unitModel.owner == null || (view.unitModel.owner != null && view.unitModel.owner.id == matchPlayers.localPlayer.id));
			}
			// The unit model is passed only while no superpower is displayed.
			view.moreInfoHandler.SetEntity(buttonData, false, false, showShowcaseToggle, view.currentSuper == null ? view.unitModel : null, false);
		}

		void UpdateUnit(UnitModel unit, TileModel tile = null)
		{
			// Units with no owner count as friendly.
			bool isEnemyUnit = unit.owner != null && unit.owner.id != matchPlayers.localPlayer.id;
			view.SetUnit(unit, isEnemyUnit, tile);
			view.SetVisualMode(true, true);
		}
	}
}

/*
 * Keeps running per-player totals of named track events during a match and, for the local player,
 * gathers the changes made while one command runs. Events come in through the injected signal or
 * through the Handle methods, which map unit classes and battle outcomes to event ids and pass
 * them to AddTrackEvent. StoreTrackEvent updates the shared totals dictionary unless the event is
 * a preview. StartHandleExecuteCommand must run before a command so that changes are collected
 * into a CommandTrackEventResult, and FinishHandleExecutedCommand attaches that collector to the
 * command's result and clears it.
 */
using System.Collections.Generic;
using System.Linq;

namespace RalveZa
{
	public class MatchTrackEventService : IMatchTrackEventService
	{
		/// <summary>
		/// Collector for the command in progress. It is non-null only between
		/// StartHandleExecuteCommand and FinishHandleExecutedCommand, so events outside that window
		/// still change the totals but are not reported.
		/// </summary>
		private CommandTrackEventResult commandTrackEventResult;
		/// <summary>
		/// Totals keyed by player id. Entries are created lazily by GetTrackEventInfoForPlayer, or
		/// replaced whole by the two setters.
		/// </summary>
		private Dictionary<string, TrackEventInfo> playersTrackEventInfos = new Dictionary<string, TrackEventInfo>();

		[Inject] public TrackEventSignal trackEventSignal {
			get;
			set;
		}

		/// <summary>
		/// Static, so it is shared by every instance. When it is empty, AddTrackEvent stores events
		/// for all players and no command result is reported. When it is set, events for any other
		/// player are dropped.
		/// </summary>
		public static string localPlayer {
			get;
			set;
		}

		[PostConstruct]
		public void PostConstruct( )
		{
			// Subscribing here means Cleanup must be called to unsubscribe; until then the signal
			// keeps delivering events to this instance.
			trackEventSignal.AddListener(OnTrackEventSignal);
			BattleCoreLogger.Log("MatchTrackEventService PostConstruct.", BattleCoreLoggerType.Unknown);
		}

		public void Cleanup( )
		{
			trackEventSignal.RemoveListener(OnTrackEventSignal);
			BattleCoreLogger.Log("MatchTrackEventService Cleanup.", BattleCoreLoggerType.Unknown);
		}

		public Dictionary<string, TrackEventInfo> GetTrackEventInfosForAllPlayers()
		{
			// Returns the live dictionary rather than a copy, so a caller's changes alter this
			// service's totals.
			return (playersTrackEventInfos);
		}

		public void SetTrackEventInfosForAllPlayers(Dictionary<string, TrackEventInfo> playersTrackEventInfos)
		{
			// A null argument leaves the current totals in place. Any other dictionary is kept by
			// reference and becomes the shared state.
			if (playersTrackEventInfos == null) {
				return;
			}
			this.playersTrackEventInfos = playersTrackEventInfos;
		}

		public List<TrackEvent> GetTrackEventsForPlayer(string turboId)
		{
			// An unknown id gets a fresh entry added instead of failing, and a null id throws from
			// the dictionary lookup.
			TrackEventInfo trackEventInfoForPlayer = GetTrackEventInfoForPlayer(turboId);
			return (trackEventInfoForPlayer.trackEvents.Values.ToList());
		}

		public void SetTrackEventsForPlayer(List<TrackEvent> data, string turboId = null)
		{
			if (data == null) {
				return;
			}

			// A missing id falls back to the local player. If that is also empty, the data is
			// dropped.
			if (string.IsNullOrEmpty(turboId)) {
				if (string.IsNullOrEmpty(localPlayer)) {
					return;
				}
				turboId = localPlayer;
			}

			TrackEventInfo trackEventInfoForPlayer = new TrackEventInfo();
			foreach(TrackEvent trackEventResult in data) {
				trackEventInfoForPlayer.trackEvents.Add(trackEventResult.event_id, new TrackEvent(trackEventResult.event_id, trackEventResult.total));
			}
			playersTrackEventInfos[turboId] = trackEventInfoForPlayer;
		}
		
		public TrackEventInfo GetTrackEventInfoForPlayer(string turboId)
		{
			TrackEventInfo trackEventInfoForPlayer;
			// This lazy creation is why reads and increments never miss a player: the first access
			// adds an empty entry.
			if (!playersTrackEventInfos.TryGetValue(turboId, out trackEventInfoForPlayer)) {
				trackEventInfoForPlayer = new TrackEventInfo();
				playersTrackEventInfos.Add(turboId, trackEventInfoForPlayer);
			}

			return (trackEventInfoForPlayer);
		}

		private void OnTrackEventSignal(TrackEventParams trackEventSignalParams)
		{
			AddTrackEvent(trackEventSignalParams);
		}

		public void AddTrackEvent(TrackEventParams trackEventParams)
		{
			// This filter runs before anything is stored. Totals for other players are therefore
			// only kept when no local player is set.
			if (!string.IsNullOrEmpty(localPlayer) && localPlayer != trackEventParams.turboId) {
				return;
			}

			string turboId = trackEventParams.turboId;

			// For a preview, the returned total is what the stored total would become, but nothing
			// is stored.
			long total = StoreTrackEvent(turboId, trackEventParams.trackEventId, trackEventParams.amount, trackEventParams.isPreview);
			// Only the local player's events are reported, and only while a command is being
			// handled.
			if (turboId == localPlayer && commandTrackEventResult != null) {
				TrackEventResult trackEventResult = null;
				// A linear search, so repeated events with the same id within one command merge
				// into one result entry.
				foreach(TrackEventResult item in commandTrackEventResult.trackEventResults) {
					if (item.trackEventId == trackEventParams.trackEventId) {
						trackEventResult = item;
						break;
					}
				}
				if (trackEventResult == null) {
					trackEventResult = new TrackEventResult();
					trackEventResult.trackEventId = trackEventParams.trackEventId;
					trackEventResult.unit = trackEventParams.unit;
					commandTrackEventResult.trackEventResults.Add(trackEventResult);
				}
				// newTotal is overwritten with the latest total, while amount accumulates. With a
				// stored total of 10 and two events of 2 and 3 in one command, newTotal goes to 12
				// then 15, and amount grows by 2 then 3. Preview amounts are added to amount as
				// well.
				trackEventResult.newTotal = total;
				trackEventResult.amount += trackEventParams.amount;
			}
		}

		/// <summary>
		/// Returns the stored total plus amount, and writes it back only when not previewing. With
		/// a stored 4 and an amount of 3, it returns 7 and stores 7, or leaves 4 stored for a
		/// preview. For an unknown id, a preview returns the amount and creates no event, though
		/// the player's entry is still added.
		/// </summary>
		private long StoreTrackEvent(string turboId, string trackEventId, long amount, bool isPreview)
		{
			TrackEventInfo trackEventInfoForPlayer = GetTrackEventInfoForPlayer(turboId);
			TrackEvent trackEvent;
			long total = amount;
			if (trackEventInfoForPlayer.trackEvents.TryGetValue(trackEventId, out trackEvent)) {
				total += trackEvent.total;
				if (!isPreview) {
					trackEvent.total = total;
				}
			} else if (!isPreview) {
				trackEvent = new TrackEvent(trackEventId, amount);
				trackEventInfoForPlayer.trackEvents.Add(trackEventId, trackEvent);
			}

			return (total);
		}

		public void StartHandleExecuteCommand()
		{
			// Replaces any collector left unfinished by an earlier command, so its gathered
			// results are dropped.
			commandTrackEventResult = new CommandTrackEventResult();
		}

		public void FinishHandleExecutedCommand(CommandTuple ct)
		{
			try {
				// The part counters of every player are reset when a new turn starts, before the
				// result is attached.
				if (ct.command is StartNewTurnPlayerCommand) {
					ResetPartCounters();
				}

				// The collector is attached only when a local player is set, and it is cleared
				// either way. If this throws, the exception is logged and swallowed, and the
				// collector stays set until the next StartHandleExecuteCommand replaces it.
				ct.result.commandTrackEventResult = string.IsNullOrEmpty(localPlayer) ? null : commandTrackEventResult;
				commandTrackEventResult = null;
			} catch (System.Exception e) {
				BattleCoreLogger.Error("Failed to generate trackevent!!!");
				BattleCoreLogger.Error("Error Message: " + e.Message + "\n" + e.StackTrace);
			}
		}

		private void ResetPartCounters()
		{
			foreach(KeyValuePair<string, TrackEventInfo> trackEventInfo in playersTrackEventInfos) {
				trackEventInfo.Value.ResetPartCounters();
			}
		}

		/// <summary>
		/// Goes through GetTrackEventInfoForPlayer, so the player's entry is created if needed
		/// before the increment.
		/// </summary>
		private void IncPartCounter(string turboId, string trackEventId, bool isPreview)
		{
			TrackEventInfo trackEventInfoForPlayer = GetTrackEventInfoForPlayer(turboId);
			trackEventInfoForPlayer.IncPartCounter(turboId, trackEventId, isPreview);
		}

		
		/// <summary>
		/// Each event counts 1 for the moving unit's owner. HQ counts on any displacement,
		/// including zero distance. The knockback class needs a distance above 0, and the two
		/// classes in the last branch count only when the full maxDistance was moved.
		/// </summary>
		public void HandleDisplaceUnit(UnitModel warper, int distance, int maxDistance, bool isPreview)
		{
			if (warper.unitClass == "HQ") {
				AddTrackEvent(new TrackEventParams(warper.owner.id, "achevent_super_teleport", 1L, isPreview, warper));
			} else if (warper.unitClass == "SENSO_KNOCKBACK" && distance > 0) {
				AddTrackEvent(new TrackEventParams(warper.owner.id, "achevent_senso_knockback", 1L, isPreview, warper));
			} else if (distance == maxDistance) {
				if (warper.unitClass == "ALIEN_ENGINEER") {
					AddTrackEvent(new TrackEventParams(warper.owner.id, "achevent_alien_engineer", 1L, isPreview, warper));
				} else if (warper.unitClass == "SENSO_MAGICIAN") {
					AddTrackEvent(new TrackEventParams(warper.owner.id, "achevent_senso_magician", 1L, isPreview, warper));
				}
			}
		}

		public void HandleUnloadUnit(UnitModel unloader, bool isPreview)
		{
			if (unloader.unitClass == "SENSO_LONGDEPLOY") {
				AddTrackEvent(new TrackEventParams(unloader.owner.id, "achevent_senso_longdeploy", 1L, isPreview, unloader));
			} else if (unloader.unitClass == "SHUTTLE") {
				AddTrackEvent(new TrackEventParams(unloader.owner.id, "achevent_shuttle", 1L, isPreview, unloader));
			}
		}

		public void HandleLoadUnit(UnitModel loader, bool isPreview)
		{
		}

		public void HandlePickupLoot(UnitModel unit, LootModel loot, bool lootBonus, bool isPreview)
		{
			if (unit.unitClass == "SCOUT") {
				AddTrackEvent(new TrackEventParams(unit.owner.id, "achevent_scout", 1L, isPreview, unit));
			}
		}

		/// <summary>
		/// The heal amount is used as the event amount, so the total sums healing rather than
		/// counting heals.
		/// </summary>
		public void HandleUnitHealingUnit(UnitModel healer, int amount, bool isPreview)
		{
			if (healer.unitClass == "MEDBOT") {
				AddTrackEvent(new TrackEventParams(healer.owner.id, "achevent_medbot", amount, isPreview, healer));
			}
		}
		
		public void HandleUnitSelfHealing(UnitModel healer, bool isPreview)
		{
		}

		public void HandleUnitDamageUnitFromAOE(UnitModel attacker, int nrOfDamagedUnits, bool isPreview)
		{
			// An area hit that damages only one unit records nothing for any class.
			if (nrOfDamagedUnits > 1) {
				if (attacker.unitClass == "ZOMBIE_TOMBBOMB") {
					AddTrackEvent(new TrackEventParams(attacker.owner.id, "achevent_zombie_tombbomb", 1L, isPreview, attacker));
				} else if (attacker.unitClass == "BOMBER") {
					AddTrackEvent(new TrackEventParams(attacker.owner.id, "achevent_bomber", 1L, isPreview, attacker));
				} else if (attacker.unitClass == "SAPPER") {
					AddTrackEvent(new TrackEventParams(attacker.owner.id, "achevent_sapper", 1L, isPreview, attacker));
				} else if (attacker.unitClass == "SENSO_DOTLAUNCHER") {
					AddTrackEvent(new TrackEventParams(attacker.owner.id, "achevent_senso_dotlauncher", 1L, isPreview, attacker));
				} else if (attacker.unitClass == "MORTAR") {
					AddTrackEvent(new TrackEventParams(attacker.owner.id, "achevent_mortar", 1L, isPreview, attacker));
				} else if (attacker.unitClass == "HQ") {
					AddTrackEvent(new TrackEventParams(attacker.owner.id, "achevent_super_bomb", 1L, isPreview, attacker));
				} else if (attacker.unitClass == "CAT_WIZARD") {
					AddTrackEvent(new TrackEventParams(attacker.owner.id, "achevent_cat_wizard", 1L, isPreview, attacker));
				}
			}
		}

		public void HandleUnitDestroyedUnit(UnitModel attacker, UnitModel target, bool isCounterAttack, bool instantKill, bool isPreview)
		{
			// Building and troop kills take separate branches, and counter-attack credit applies
			// only to troops. Instant kills and part counters are checked for both kinds of
			// target.
			if (target.isBuilding) {
				HandleUnitDestoyedUnit_Building(attacker, isPreview);
			} else {
				HandleUnitDestoyedUnit_Troop(attacker, target, isPreview);
				HandleUnitDestoyedUnit_CounterAttack(attacker, isCounterAttack, isPreview);
			}
			HandleUnitDestoyedUnit_InstantKill(attacker, instantKill, isPreview);

			if (attacker.unitClass == "SENSO_KILLSTREAK") {
				IncPartCounter(attacker.owner.id, "achevent_senso_killstreak", isPreview);
			} else if (attacker.unitClass == "ZOMBIE_ZOMBBOYZ") {
				IncPartCounter(attacker.owner.id, "achevent_zombie_zombboyz", isPreview);
			}
		}

		private void HandleUnitDestoyedUnit_Building(UnitModel attacker, bool isPreview)
		{
			if (attacker.unitClass == "FORTRESS") {
				AddTrackEvent(new TrackEventParams(attacker.owner.id, "achevent_fortress", 1L, isPreview, attacker));
			} else if (attacker.unitClass == "SIEGEDRILL") {
				AddTrackEvent(new TrackEventParams(attacker.owner.id, "achevent_siegedrill", 1L, isPreview, attacker));
			}
		}

		private void HandleUnitDestoyedUnit_Troop(UnitModel attacker, UnitModel target, bool isPreview)
		{
			if (attacker.unitClass == "ALIEN_GRUNT") {
				AddTrackEvent(new TrackEventParams(attacker.owner.id, "achevent_alien_grunt", 1L, isPreview, attacker));
			} else if (attacker.unitClass == "ALIEN_SNIPER") {
				AddTrackEvent(new TrackEventParams(attacker.owner.id, "achevent_alien_sniper", 1L, isPreview, attacker));
			} else if (attacker.unitClass == "CAT_KNIGHT") {
				AddTrackEvent(new TrackEventParams(attacker.owner.id, "achevent_cat_knight", 1L, isPreview, attacker));
			} else if (attacker.unitClass == "DINO_TREX") {
				AddTrackEvent(new TrackEventParams(attacker.owner.id, "achevent_dino_trex", 1L, isPreview, attacker));
			} else if (attacker.unitClass == "MOTORBIKE") {
				AddTrackEvent(new TrackEventParams(attacker.owner.id, "achevent_motorbike", 1L, isPreview, attacker));
			} else if (attacker.unitClass == "SENSO_CAT_DRAGON") {
				AddTrackEvent(new TrackEventParams(attacker.owner.id, "achevent_senso_cat_dragon", 1L, isPreview, attacker));
			} else if (attacker.unitClass == "SENSO_CHARGE") {
				AddTrackEvent(new TrackEventParams(attacker.owner.id, "achevent_senso_charge", 1L, isPreview, attacker));
			} else if (attacker.unitClass == "SENSO_FUNDRAISER") {
				AddTrackEvent(new TrackEventParams(attacker.owner.id, "achevent_senso_fundraiser", 1L, isPreview, attacker));
			} else if (attacker.unitClass == "GRUNT" && target.deployCost > 5) {
				AddTrackEvent(new TrackEventParams(attacker.owner.id, "achevent_grunt", 1L, isPreview, attacker));
			}
		}

		private void HandleUnitDestoyedUnit_CounterAttack(UnitModel attacker, bool isCounterAttack, bool isPreview)
		{
			if (isCounterAttack && attacker.unitClass == "SENSO_REVENGE") {
				AddTrackEvent(new TrackEventParams(attacker.owner.id, "achevent_senso_revenge", 1L, isPreview, attacker));
			}
		}

		private void HandleUnitDestoyedUnit_InstantKill(UnitModel attacker, bool instantKill, bool isPreview)
		{
			if (instantKill) {
				if (attacker.unitClass == "SNIPER") {
					AddTrackEvent(new TrackEventParams(attacker.owner.id, "achevent_sniper", 1L, isPreview, attacker));
				} else if (attacker.unitClass == "GUNSHIP") {
					AddTrackEvent(new TrackEventParams(attacker.owner.id, "achevent_gunship", 1L, isPreview, attacker));
				} else if (attacker.unitClass == "ALIEN_FORTRESS") {
					AddTrackEvent(new TrackEventParams(attacker.owner.id, "achevent_alien_fortress", 1L, isPreview, attacker));
				}
			}
		}

		public void HandleUnitAttackedUnitOnDeploy(UnitModel attacker, bool isPreview)
		{
			if (attacker.unitClass == "ZOMBIE_CREEPER") {
				AddTrackEvent(new TrackEventParams(attacker.owner.id, "achevent_zombie_creeper", 1L, isPreview, attacker));
			} else if (attacker.unitClass == "ZOMBIE_BUTCHER") {
				AddTrackEvent(new TrackEventParams(attacker.owner.id, "achevent_zombie_butcher", 1L, isPreview, attacker));
			} else if (attacker.unitClass == "JET") {
				AddTrackEvent(new TrackEventParams(attacker.owner.id, "achevent_jet", 1L, isPreview, attacker));
			}
		}

		public void HandleUnitEvadeOrBlock(UnitModel target, bool isPreview)
		{
			if (target.unitClass == "SABOTEUR") {
				AddTrackEvent(new TrackEventParams(target.owner.id, "achevent_saboteur", 1L, isPreview, target));
			} else if (target.unitClass == "ALIEN_ACHOPPER") {
				AddTrackEvent(new TrackEventParams(target.owner.id, "achevent_alien_achopper", 1L, isPreview, target));
			} else if (target.unitClass == "TANK") {
				AddTrackEvent(new TrackEventParams(target.owner.id, "achevent_tank", 1L, isPreview, target));
			} else if (target.unitClass == "HEAVY") {
				AddTrackEvent(new TrackEventParams(target.owner.id, "achevent_heavy", 1L, isPreview, target));
			} else if (target.unitClass == "LIGHTTANK") {
				AddTrackEvent(new TrackEventParams(target.owner.id, "achevent_lighttank", 1L, isPreview, target));
			} else if (target.unitClass == "ALIEN_HEAVY") {
				AddTrackEvent(new TrackEventParams(target.owner.id, "achevent_alien_heavy", 1L, isPreview, target));
			}
		}

		public void HandleUnitShreadedArmor(UnitModel attacker, bool isPreview)
		{
			if (attacker.unitClass == "ACHOPPER") {
				AddTrackEvent(new TrackEventParams(attacker.owner.id, "achevent_achopper", 1L, isPreview, attacker));
			} else if (attacker.unitClass == "ANTIAIR") {
				AddTrackEvent(new TrackEventParams(attacker.owner.id, "achevent_antiair", 1L, isPreview, attacker));
			} else if (attacker.unitClass == "ENGINEER") {
				AddTrackEvent(new TrackEventParams(attacker.owner.id, "achevent_engineer", 1L, isPreview, attacker));
			} else if (attacker.unitClass == "STRIKER") {
				AddTrackEvent(new TrackEventParams(attacker.owner.id, "achevent_striker", 1L, isPreview, attacker));
			}
		}

		public void HandleUnitNeuroexplosionStun(string PlayerId)
		{
			// Always recorded as a non-preview event, and no unit is passed.
			AddTrackEvent(new TrackEventParams(PlayerId, "achevent_neuromancer", 1L, false));
		}

		public void HandleUnitChargeAttack(UnitModel attacker, bool isPreview)
		{
			AddTrackEvent(new TrackEventParams(attacker.owner.id, "achevent_charger", 1L, isPreview, attacker));
		}

		public void HandleDeployUnit(UnitModel unit)
		{
			// Counted for every non-senso deploy, never as a preview.
			if (!unit.isSenso) {
				AddTrackEvent(new TrackEventParams(unit.owner.id, "battle_unit_deployed", 1L, false, null));
			}
		}

		public void HandleUnitDestroyed(PlayerStateModel player, UnitModel target)
		{
			// Credit goes to the given player rather than a unit's owner, and a null player
			// records nothing.
			if (player == null) {
				return;
			}

			if (target.isBuilding) {
				AddTrackEvent(new TrackEventParams(player.id, "battle_building_destroyed", 1L, false, null));
			} else if (target.isSenso) {
				AddTrackEvent(new TrackEventParams(player.id, "battle_senso_destroyed", 1L, false, null));
			} else {
				AddTrackEvent(new TrackEventParams(player.id, "battle_unit_destroyed", 1L, false, null));
			}
		}

		public void HandleDamageToUnit(PlayerStateModel player, UnitModel target, int damage)
		{
			if (player == null) {
				return;
			}
			// The damage is the event amount. Damage to a senso is counted as both senso and unit
			// damage: 7 damage to a senso adds 7 to "any", to "senso" and to "unit".
			AddTrackEvent(new TrackEventParams(player.id, "battle_damage_dealt_to_any", damage, false, null));
			if (target.isBuilding) {
				AddTrackEvent(new TrackEventParams(player.id, "battle_damage_dealt_to_building", damage, false, null));
			} else if (target.isSenso) {
				AddTrackEvent(new TrackEventParams(player.id, "battle_damage_dealt_to_senso", damage, false, null));
				AddTrackEvent(new TrackEventParams(player.id, "battle_damage_dealt_to_unit", damage, false, null));
			} else {
				AddTrackEvent(new TrackEventParams(player.id, "battle_damage_dealt_to_unit", damage, false, null));
			}
		}

		public void HandleSuperLaser(PlayerStateModel player, int pointsUsedForLaser)
		{
			if (player == null) {
				return;
			}
			// Tiers: exactly 9 gives X3, 6 to 8 gives X2 and 3 to 5 gives X1. A value above 9 also
			// gives X2, because only exactly 9 reaches X3, and below 3 nothing is recorded. The
			// general fired event is added once for any value of 3 or more.
			if (pointsUsedForLaser == 9) {
				AddTrackEvent(new TrackEventParams(player.id, "battle_laser_fired_LASER_STRIKE_X3", 1L, false, null));
			} else if (pointsUsedForLaser >= 6) {
				AddTrackEvent(new TrackEventParams(player.id, "battle_laser_fired_LASER_STRIKE_X2", 1L, false, null));
			} else if (pointsUsedForLaser >= 3) {
				AddTrackEvent(new TrackEventParams(player.id, "battle_laser_fired_LASER_STRIKE_X1", 1L, false, null));
			}

			if (pointsUsedForLaser >= 3) {
				AddTrackEvent(new TrackEventParams(player.id, "battle_laser_fired", 1L, false, null));
			}
		}
	}
}

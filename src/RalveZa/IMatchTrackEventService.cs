/*
 * Tracks gameplay events in a match: per-player event lists and per-player info maps are read and
 * written in the region labelled PlayerPrefs, generic events are added directly or through start
 * and finish hooks around command handling, and helper methods record specific actions such as
 * loading, healing or destroying units.
 */
using System.Collections.Generic;

namespace RalveZa
{
	public interface IMatchTrackEventService
	{
		#region Service support

		void Cleanup();

		#endregion

		#region PlayerPrefs

		List<TrackEvent> GetTrackEventsForPlayer(string turboId);

		/// <summary>
		/// turboId defaults to null here, while the getter requires it.
		/// </summary>
		void SetTrackEventsForPlayer(List<TrackEvent> data, string turboId = null);

		Dictionary<string, TrackEventInfo> GetTrackEventInfosForAllPlayers();

		void SetTrackEventInfosForAllPlayers(Dictionary<string, TrackEventInfo> playersTrackEventInfos);

		#endregion

		#region Generic track events

		/// <summary>
		/// Named as a pair with FinishHandleExecutedCommand, which receives the executed command's
		/// CommandTuple.
		/// </summary>
		void StartHandleExecuteCommand();

		void FinishHandleExecutedCommand(CommandTuple ct);

		void AddTrackEvent(TrackEventParams trackEventParams);

		#endregion

		#region Helper Routine Methods

		/// <summary>
		/// Most helpers take isPreview; HandleUnitNeuroexplosionStun, HandleDeployUnit,
		/// HandleUnitDestroyed, HandleDamageToUnit and HandleSuperLaser do not.
		/// </summary>
		void HandleDisplaceUnit(UnitModel warper, int distance, int maxDistance, bool isPreview);

		void HandleUnloadUnit(UnitModel unloader, bool isPreview);

		void HandleLoadUnit(UnitModel loader, bool isPreview);

		void HandlePickupLoot(UnitModel unit, LootModel loot, bool lootBonus, bool isPreview);

		void HandleUnitHealingUnit(UnitModel healer, int amount, bool isPreview);

		void HandleUnitSelfHealing(UnitModel healer, bool isPreview);

		void HandleUnitDamageUnitFromAOE(UnitModel attacker, int nrOfDamagedUnits, bool isPreview);

		void HandleUnitDestroyedUnit(UnitModel attacker, UnitModel target, bool isCounterAttack, bool instantKill, bool isPreview);

		void HandleUnitAttackedUnitOnDeploy(UnitModel attacker, bool isPreview);

		void HandleUnitEvadeOrBlock(UnitModel target, bool isPreview);

		void HandleUnitShreadedArmor(UnitModel attacker, bool isPreview);

		/// <summary>
		/// Identifies the player by id string, not by unit.
		/// </summary>
		void HandleUnitNeuroexplosionStun(string PlayerId);

		void HandleUnitChargeAttack(UnitModel attacker, bool isPreview);

		void HandleDeployUnit(UnitModel unit);

		void HandleUnitDestroyed(PlayerStateModel player, UnitModel target);

		void HandleDamageToUnit(PlayerStateModel player, UnitModel target, int damage);

		void HandleSuperLaser(PlayerStateModel player, int pointsUsedForLaser);

		#endregion
	}
}

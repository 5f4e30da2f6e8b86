/*
 * Starts loading all ten match data sets at once and reports when every provider has called back.
 * Each provider's Init gets a callback that increments a shared counter and forwards the data set
 * name to the optional progress callback. When the counter reaches TOTAL_DATA_COUNT, unit data is
 * verified and the completion callback fires. Only one load may run at a time.
 */
using System;
using System.Collections.Generic;

namespace RalveZa
{
	public partial interface IMatchDataController
	{
		/// <summary>
		/// The null default applies only when calling through this interface; calls typed as
		/// MatchDataController must pass visualUpdate.
		/// </summary>
		void LoadLatestData(Action callback, Action<string> visualUpdate = null);
	}

	public class MatchDataController : IMatchDataController
	{
		[Inject] public IAttachmentDataProvider attachmentData { get; set; }
		[Inject] public IComponentDataProvider componentData { get; set; }
		[Inject] public IMapDataProvider mapData { get; set; }
		[Inject] public IMatchSettingsDataProvider matchSettingsData { get; set; }
		[Inject] public IMissionDataProvider missionData { get; set; }
		[Inject] public IMovementCostDataProvider movementCostData { get; set; }
		[Inject] public ITerrainDataProvider terrainData { get; set; }
		[Inject] public IUnitDataProvider unitData { get; set; }
		[Inject] public ILootDataProvider lootData { get; set; }
		[Inject] public IMissionObjectiveDataProvider missionObjectiveData { get; set; }

		/// <summary>
		/// Must equal the number of LoadLatest calls in LoadLatestData, otherwise completion fires
		/// early or never.
		/// </summary>
		public const int TOTAL_DATA_COUNT = 10;
		public int currentDataCompleteCount { get; private set; }

		Action completeCallback;
		bool dataIsLoading;
		private Action<string> callbackVisualUpdate;

		public void LoadLatestData(Action callback, Action<string> visualUpdate)
		{
			if (dataIsLoading)
			{
				// Guards against overlapping loads; the flag clears only once all providers have
				// reported.
				throw new Exception("Data is already loading!");
			}

			dataIsLoading = true;
			callbackVisualUpdate = visualUpdate;

			BattleCoreLogger.Log("Loading latest data", BattleCoreLoggerType.MatchData);

			completeCallback = callback;
			// Providers may call back during the loop below, so the counter and callbacks are set
			// before any load starts.
			currentDataCompleteCount = 0;

			LoadLatest<IComponentDataProvider, ComponentVO>(componentData, "componentData");
			LoadLatest<ILootDataProvider, LootVO>(lootData, "lootData");
			LoadLatest<IUnitDataProvider, UnitVO>(unitData, "unitData");
			LoadLatest<IAttachmentDataProvider, AttachmentVO>(attachmentData, "attachmentData");
			LoadLatest<IMovementCostDataProvider, Dictionary<string, UnitGroupMovementCostVO>>(movementCostData, "movementCostData");
			LoadLatest<ITerrainDataProvider, TerrainVO>(terrainData, "terrainData");
			LoadLatest<IMapDataProvider, MapVO>(mapData, "mapData");
			LoadLatest<IMissionObjectiveDataProvider, MissionObjectiveVO>(missionObjectiveData, "missionObjectiveData");
			LoadLatest<IMatchSettingsDataProvider, MatchSettingsVO>(matchSettingsData, "matchSettingsData");
			LoadLatest<IMissionDataProvider, MissionVO>(missionData, "missionData");
		}

		public Dictionary<string, string> GetMatchDataVersions()
		{
			// Every call returns a new dictionary with each version fixed at 1.
			Dictionary<string, string> matchParamsDictionary = new Dictionary<string, string>
			{
				{ "match_settings_version", 1.ToString() },
				{ "match_state_version", 1.ToString() },
				{ "turn_actions_version", 1.ToString() }
			};
			return matchParamsDictionary;
		}

		void CheckCompleteStatus(string dataName)
		{
			currentDataCompleteCount++;
			if (callbackVisualUpdate != null)
			{
				callbackVisualUpdate(dataName);
			}
			BattleCoreLogger.Log("'" + dataName + "' Match Data Complete. (" + currentDataCompleteCount + "/" + TOTAL_DATA_COUNT + ")", BattleCoreLoggerType.MatchData);
			if (currentDataCompleteCount >= TOTAL_DATA_COUNT)
			{
				// Runs before completion is signalled, once every data set is present.
				unitData.Verify();

				dataIsLoading = false;
				BattleCoreLogger.Log("All match data downloaded", BattleCoreLoggerType.MatchData);
				if (completeCallback != null)
				{
					completeCallback();
				}
				callbackVisualUpdate = null;
			}
		}

		/// <summary>
		/// Public overload for loading one provider with a custom callback, which receives name
		/// once that provider finishes.
		/// </summary>
		public void LoadLatest<T, D>(T dataProvider, string name, Action<string> callback)
			where T : IMatchDataProvider<D>
		{
			dataProvider.Init(() => { callback(name); });
		}

		void LoadLatest<T, D>(T dataProvider, string name)
			where T : IMatchDataProvider<D>
		{
			LoadLatest<T, D>(dataProvider, name, CheckCompleteStatus);
		}
	}
}

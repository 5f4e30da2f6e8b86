using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using RalveZa.TriggerSystem;
using RalveZa.TriggerSystem.Impl;
namespace RalveZa
{
	public class TriggerDataProvider : MatchDataProvider<SwfTriggerCollectionVO>, ITriggerDataProvider, IMatchDataProvider<SwfTriggerCollectionVO>, IEnumerable<SwfTriggerCollectionVO>, System.Collections.IEnumerable
	{
		[Inject]
		public IMissionObjectiveDataProvider objectiveData
		{
			get;
			set;
		}

		public List<string> GetTriggersOfType(TriggerType triggerType)
		{
			// Compares each collection's type string with triggerType.typeId and returns only the
			// ids, in parsedData order.
			return Enumerable.Where(parsedData, (SwfTriggerCollectionVO t) => t.type == triggerType.typeId).Select((SwfTriggerCollectionVO t) => t.id).ToList();
		}

		protected override string GetDataId()
		{
			return "/trigger/*";
		}

		protected override DataLoadMethod GetDataLoadMethod()
		{
			return DataLoadMethod.OneItemPerManifest;
		}

		/// <summary>
		/// Order is kept. For trigger_ids ["a"] and objective_ids ["o1", "o2"] where only o1 is
		/// known, the result is a, then o1's trigger, then every universal trigger, and an error is
		/// logged for o2; duplicates are not removed.
		/// </summary>
		public List<TriggerScriptInfo> GetTriggerFromMatch(MatchSettingsVO settings)
		{
			List<TriggerScriptInfo> list = new List<TriggerScriptInfo>();
			list.AddRange(GetMatchTriggers(settings));
			list.AddRange(GetMatchObjectiveTriggers(settings));
			list.AddRange(GetUniversalMatchTriggers());
			return list;
		}

		private List<TriggerScriptInfo> GetMatchTriggers(MatchSettingsVO settings)
		{
			return settings.trigger_ids.ConvertAll((string triggerId) => new TriggerScriptInfo(triggerId, null));
		}

		private List<TriggerScriptInfo> GetUniversalMatchTriggers()
		{
			return GetTriggersOfType(TriggerType.UNIVERSAL_MATCH).ConvertAll((string triggerId) => new TriggerScriptInfo(triggerId, null));
		}

		private List<TriggerScriptInfo> GetMatchObjectiveTriggers(MatchSettingsVO settings)
		{
			List<TriggerScriptInfo> list = new List<TriggerScriptInfo>();
			foreach (string objective_id in settings.objective_ids)
			{
				if (objectiveData.ContainsKey(objective_id))
				{
					MissionObjectiveVO missionObjectiveVO = objectiveData[objective_id];
					string trigger_id = missionObjectiveVO.trigger_id;
					TriggerScriptInfo triggerScriptInfo = new TriggerScriptInfo(trigger_id, null);
					// Seeds the script's databank with OBJECTIVE_ID, so scripts that share a
					// trigger id still differ by the objective they carry.
					triggerScriptInfo.initialDatabankValues.Add(new DataBankValue("OBJECTIVE_ID", objective_id));
					list.Add(triggerScriptInfo);
				}
				else
				{
					Logger.Error((object)("could not find data for objective : " + objective_id));
				}
			}
			return list;
		}
	}
}

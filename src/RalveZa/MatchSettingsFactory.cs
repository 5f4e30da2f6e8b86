/*
 * Builds match settings and per-player match settings from the injected mission, map, settings,
 * unit, component and profile data. Match settings come from a copy of existing settings, then the
 * mission template's settings, then the map's default settings, in that order of preference.
 * Player settings are built either for the device user, from current upgrade levels and a deck, or
 * for an AI opponent, from its profile. Both kinds are serialised to JSON and written into the
 * match metadata under a prefix plus the player id, on the passed match and on the match service's
 * copy.
 */
using System;
using System.Collections.Generic;

namespace RalveZa
{
public class MatchSettingsFactory : IMatchSettingsFactory
{
	public MatchSettingsFactory ()
	{
	}

	[Inject]
	public IMapDataProvider mapData { get; set; }
	[Inject]
	public IMissionDataProvider missionData { get; set; }
	[Inject]
	public IMatchSettingsDataProvider matchSettingsData { get; set; }
	[Inject]
	public IUnitDataProvider unitData { get; set;}
	[Inject]
	public IComponentDataProvider componentData { get; set;}
	[Inject]
	public IEntityUpgradeService entityUpgradeService { get; set; }
	[Inject]
	public ISparkProfileDataProvider sparkProfileData { get; set; }
	[Inject]
	public IUserModel userModel { get; set;}
	[Inject]
	public IRewardsService rewardsService { get; set;}
	[Inject]
	public IMatchService matchService { get; set; }

	public MatchSettingsVO CreateMatchSettings(MatchSettingsVO existingSettings)
	{
		// Goes through the copy constructor, so callers receive a separate object rather than the
		// one passed in.
		return new MatchSettingsVO(existingSettings);
	}

	public MatchSettingsVO CreateMatchSettings(string templateId){
		// The template id is a mission key; the mission names a settings id, which is then looked
		// up in the settings data.
		return new MatchSettingsVO(matchSettingsData[missionData[templateId].match_settings_id]);
	}

	public MatchSettingsVO CreateMatchSettings(string existingSettings, string mapId, string templateId)
	{
		MatchSettingsVO existingSettingsVo = null;
		// Null or empty JSON means there are no existing settings, so the overload below falls
		// back to the template or the map.
		if (!string.IsNullOrEmpty (existingSettings)) {
            existingSettingsVo = Newtonsoft.Json.JsonConvert.DeserializeObject<MatchSettingsVO>(existingSettings);
		}

		return CreateMatchSettings (existingSettingsVo, mapId, templateId);
	}

	public MatchSettingsVO CreateMatchSettings(MatchSettingsVO existingSettings, string mapId, string templateId)
	{
		MatchSettingsVO matchSettings = null;

		// Existing settings win even when a template or map id is also given.
		if (existingSettings != null) {
			matchSettings = new MatchSettingsVO(existingSettings);
		}else {
			if(!string.IsNullOrEmpty(templateId)){
				// The template is preferred over the map, so mapId is read only when existing
				// settings and templateId are both missing.
				return CreateMatchSettings(templateId);
			}
			else{
				matchSettings = new MatchSettingsVO (matchSettingsData [mapData [mapId].default_settings_id]);
			}
		}

		return matchSettings;
	}

	/// <summary>
	/// Adds the given data to the match vo's dictionary. It also replaces the dictionary entry in userModel so the
	/// changes exist in both places.
	/// </summary>
	/// <param name="match">Match.</param>
	/// <param name="key">Key.</param>
	/// <param name="data">Data.</param>
	public void AddDataToMetaData(MatchVO match, string key, string data)
	{
		// The passed match is always overwritten. The copy held by the match service, when found,
		// is overwritten as well, so both hold the same value.
		match.metadata[key] = data;

		// Sometimes we have the match, but it does not have a metadata entry.  This is a failsafe
		// for it.
        MatchVO matchorig = matchService.GetMatchById(match.match_id, false);
		// The service copy is updated only when the service knows this match id, and a missing
		// copy is not treated as an error.
		if (matchorig != null) {
			matchorig.metadata[key] = data;
		}
	}

	public string AddPlayerMatchSettings(MatchVO match, UnitDeckVO deckVo, string playerId = null)
	{
		// When no player id is given, the settings are filed under the device user's id.
		playerId = playerId == null ? userModel.id : playerId;
		// The template id lets mission overrides replace unit data refs inside
		// GetUnitClassIdToUnitDataRefs.
		string playerMatchSettings = Newtonsoft.Json.JsonConvert.SerializeObject(CreatePlayerMatchSettings (match.match_template_id, deckVo));	
		string playerMatchSettingsKey = MatchVO.PLAYER_MATCH_SETTINGS_PREFIX + playerId;

		AddDataToMetaData(match, playerMatchSettingsKey, playerMatchSettings);

		return playerMatchSettings;
	}

	/// <summary>
	/// Add ai player match settings for the match
	/// </summary>
	/// <param name="match">Match.</param>
	public void AddAiPlayerMatchSettings(MatchVO match)
	{
		string key;
		string data;
		// The key and data are discarded here; for callers of this overload only the metadata
		// write matters.
		AddAiPlayerMatchSettings (match, out data, out key);
	}

	/// <summary>
	/// Add ai player match settings for the match
	/// </summary>
	/// <param name="match">Match.</param>
	/// <param name="data">Data.</param>
	/// <param name="key">Match Settings Key.</param>
	public void AddAiPlayerMatchSettings(MatchVO match, out string data, out string key)
	{
		string aiPlayerId = null;

		// In PVP the AI plays the other listed player, so the profile is keyed by that player's
		// id; otherwise the mission template's profile id is used.
		if (match.match_type == MatchType.PVP.id) {
			aiPlayerId = match.players.Find (p => p.id != userModel.id).id;
		}else{
			MissionVO missionVo = missionData[match.match_template_id];
			aiPlayerId = missionVo.spark_profile_id;
		}

		PlayerMatchSettingsVO playerSettings = CreatePlayerMatchSettings (sparkProfileData [aiPlayerId]);
		data = Newtonsoft.Json.JsonConvert.SerializeObject (playerSettings);
		key = MatchVO.PLAYER_MATCH_SETTINGS_PREFIX + aiPlayerId;

		AddDataToMetaData (match, key, data);
	}

	public void AddPvpAiPlayerMatchSettings(MatchVO match, string playerId)
	{
		// The profile is chosen in three steps: a profile keyed by the given player id, then the
		// mission's profile id when a template is set, then the default. An unknown playerId with
		// no template, or a mission with a null profile id, keeps the default.
		string aiPlayerId = GameProperties.sparkDefaultProfileId;

		//lets check if we have a profile that was created by this, as a fallback
		if (sparkProfileData.ContainsKey (playerId)) {
			aiPlayerId = playerId;

		} else if (!string.IsNullOrEmpty(match.match_template_id)) {
			MissionVO missionVo = missionData [match.match_template_id];
			aiPlayerId = missionVo.spark_profile_id == null ? GameProperties.sparkDefaultProfileId : missionVo.spark_profile_id;
		}

		PlayerMatchSettingsVO playerSettings = CreatePlayerMatchSettings (sparkProfileData [aiPlayerId]);
		string data = Newtonsoft.Json.JsonConvert.SerializeObject (playerSettings);
		string key = MatchVO.PLAYER_MATCH_SETTINGS_PREFIX + aiPlayerId;

		AddDataToMetaData (match, key, data);
	}

	private Dictionary<string, string> GetUnitClassIdToUnitDataRefs(string templateId)
	{
		Dictionary<string, string> unitClassIdToUnitDataRefs = new Dictionary<string, string>();
		List<string> allCurrentUpgradeLevelUnitData = entityUpgradeService.GetAllCurrentUpgradeLevelUnitData();

		foreach(string unitDataKey in allCurrentUpgradeLevelUnitData)
		{
			// Senso units are keyed by their own data key, so several can sit side by side; every
			// other unit is keyed by class, so two data keys of one class would make Add throw.
			string unitClass = unitData[unitDataKey].unit_class;
			
			if (unitClass == "senso")
			{
				unitClassIdToUnitDataRefs.Add(unitDataKey, unitDataKey);
			}
			else
			{
				unitClassIdToUnitDataRefs.Add(unitData[unitDataKey].unit_class, unitDataKey);
			}
		}

		List<string> allCurrentUpgradeLevelSuperPowerData = entityUpgradeService.GetAllCurrentUpgradeLevelSuperPowerData();

		foreach(string superPowerDataKey in allCurrentUpgradeLevelSuperPowerData)
		{
			string type = componentData[superPowerDataKey].type;
			// Super powers are keyed by component type, and Add throws if a type repeats or
			// matches an existing unit key.
			unitClassIdToUnitDataRefs.Add(type, superPowerDataKey);
		}

		//Deal with template overrides:
		MissionVO mission;
		// Mission overrides are applied last through the indexer, so they replace or add entries;
		// an unknown template id leaves the map unchanged.
		if(missionData.TryGetValue(templateId, out mission) && mission.unit_class_id_to_unit_data_refs_override != null){
			foreach(var kvp in mission.unit_class_id_to_unit_data_refs_override){
				unitClassIdToUnitDataRefs[kvp.Key] = kvp.Value;
			}
		}
		
		return unitClassIdToUnitDataRefs;
	}

	/// <summary>
	/// Compatibility issue does not like any null or "" match settings.  If they are spark matches, they will be null or ""
	/// because we do not know the user id.
	/// </summary>
	/// <param name="matchs">Matchs.</param>
	public void SanityCheckMatchSettings(List<MatchVO> matchs)
	{
		foreach (MatchVO match in matchs) {
			SanityCheckMatchSettings (match);
		}
	}

	public void SanityCheckMatchSettings(MatchVO match)
	{
		// Only PVP matches with no settings string are filled in, and because that string is empty
		// the settings come from the template or the map default.
		if (match.match_type == MatchType.PVP.id && string.IsNullOrEmpty (match.match_settings)) {

			MatchSettingsVO matchSettings = CreateMatchSettings (match.match_settings, match.map_id, match.match_template_id);

		 	match.match_settings = Newtonsoft.Json.JsonConvert.SerializeObject (matchSettings);
    	}
	}

	private PlayerMatchSettingsVO CreatePlayerMatchSettings(string templateId, UnitDeckVO unitDeck)
	{
		PlayerMatchSettingsVO playerSettings = new PlayerMatchSettingsVO()
		{
			unitClassIdToUnitDataRefs = GetUnitClassIdToUnitDataRefs(templateId),
			primaryColor = userModel.primaryColorIndex,
			secondaryColor = userModel.secondaryColorIndex,
			deck = unitDeck
		};

		return playerSettings;
	}

	private PlayerMatchSettingsVO CreatePlayerMatchSettings(SparkProfileVO sparkProfile)
	{
		PlayerMatchSettingsVO playerSettings = new PlayerMatchSettingsVO ();
		// unit_upgrades is parsed by SplitData into class-to-data-ref pairs and copied into a
		// fresh dictionary.
		playerSettings.unitClassIdToUnitDataRefs = new Dictionary<string, string> (SplitData (sparkProfile.unit_upgrades));
		playerSettings.deck = new UnitDeckVO ();

		//check for empty
		string selectedSenso = sparkProfile.current_selected_senso;

		// A selected senso of the form key:suffix is cut to its data key and then mapped to that
		// unit's class, while a value without a colon is used as given. For example, "s1:2"
		// becomes "s1" and then unitData["s1"].unit_class.
		if (!string.IsNullOrEmpty (selectedSenso) && selectedSenso.Contains (":")) {
			selectedSenso = selectedSenso.Split (':') [0];
			selectedSenso = unitData [selectedSenso].unit_class;
		}
		
		playerSettings.deck.sensoClasses = new List<string>(){ selectedSenso};

		playerSettings.deck.supers = new List<string> (sparkProfile.superpower_components);

		//remove the senso from the regular units
		List<string> sparkUnits = new List<string> ();

		// The deck's units are every entry key except buildings and the selected senso class, so
		// the senso is not listed twice.
		foreach (var sparkUnitKvp in playerSettings.unitClassIdToUnitDataRefs) {
			if (unitData [sparkUnitKvp.Value].isBuilding) {
				continue;
			}
			if (sparkUnitKvp.Key == selectedSenso) {
				continue;
			}

			sparkUnits.Add (sparkUnitKvp.Key);
        }
		
		playerSettings.deck.unitClasses = sparkUnits;
		
		playerSettings.primaryColor = sparkProfile.primaryColorIndex;
		playerSettings.secondaryColor = sparkProfile.secondaryColorIndex;

		return playerSettings;
	}

	private static Dictionary<string, string> SplitData(string dataToSplit){
		Dictionary<string, string> retVal = new Dictionary<string, string> ();

		// Parses comma-separated id:value pairs, so "a:1,b:2" gives a→1 and b→2. A repeated id
		// keeps its last value, and a pair without a colon makes pair[1] throw.
		string[] idToLevelPairs = dataToSplit.Split (',');
		foreach (string dataPair in idToLevelPairs) {
			string[] pair = dataPair.Split(':');
			retVal [pair [0]] = pair [1];
		}
		return retVal;
	}
}
}

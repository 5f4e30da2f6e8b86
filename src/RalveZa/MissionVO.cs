/*
 * Serializable definition of a mission: its map, visuals, settings id, prerequisite lists and
 * levels, price, reward ranges by outcome, turn timers and loadout options, plus shared string
 * keys.
 */
#region

using System;
using System.Collections.Generic;

#endregion

namespace RalveZa
{
    [Serializable]
    public class MissionVO : IIdentifiable
    {
        public string name;
        public string description;
        public string map_id;
        public string visual_id;
        public string match_settings_id;
        public List<string> reward_entry_ids;
        public List<string> prerequisite_completed_mission_ids;
        public List<string> prerequisite_product_requirements;
        public List<PrerequisiteTagVO> prerequisite_tag_records;
        public string prerequisite_senso_owned;
        public int prerequisite_xp_level;
        public int prerequisite_corp_level;
        public int repeat;
        public int num_stars_required;
        public List<string> tag_ids;
        public Dictionary<string, int> price;
        public string spark_profile_id;
        public int sorting;
        public Dictionary<string, List<int>> match_reward_loss; // rewardType to[ minValue, maxValue ]
        /// <summary>
        /// The win, first-win and surrender tables have the same type as the loss table above: a
        /// reward-type key mapped to a list of integers.
        /// </summary>
        public Dictionary<string, List<int>> match_reward_win;
        public Dictionary<string, List<int>> match_reward_first_win;
        public Dictionary<string, List<int>> match_reward_surrender;
        public List<List<RewardEntryVO>> match_reward_table_first_win;
        public TurnTimersVO turn_timers;
        public bool auto_load;
        public bool loadout_enabled;
        public string tip_tag_id;
        public string loading_prefab;
        public Dictionary<string, string> unit_class_id_to_unit_data_refs_override;

        /// <summary>
        /// These keys are static fields rather than consts, so they are read at runtime and can't
        /// appear where a compile-time constant is required, such as a case label.
        /// </summary>
        public static string SKIRMISH_SCENARIO_META_KEY = "skirmish_scenario";
        public static string PRACTICE_MODE_META_KEY = "match_practice";
        public static string PVP_MATCH_META_KEY = "match_pvp";
        public static string MATCH_CAMPAIGN_FINAL = "match_campaign_final";
        public static string TAG_ID_MATCH_CAMPAIGN = "match_campaign";
        public static string TAG_ID_NO_DECK = "no_deck";
        public static string MATCH_FTUE = "match_ftue";

        public string id { get; set; }
    }
}

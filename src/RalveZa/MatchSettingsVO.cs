/*
 * Plain data describing a match's setup: funds lists, starting units and buildings, loot groups,
 * triggers, objectives, allowed unit classes and free-form extensions. The copy constructor
 * duplicates the containers so a copy's lists can be edited without changing the source's lists.
 * Equals and GetHashCode define equality over only the first funds value, weather, triggers and
 * objectives.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace RalveZa
{
    public class MatchSettingsVO : IIdentifiable
    {
        /// <summary>
        /// Every collection starts empty rather than null, so callers can add to it at once; the
        /// value fields keep their defaults, and funds_active is true from its initializer.
        /// </summary>
        public MatchSettingsVO()
        {
            trigger_ids = new List<string>();
            funds_initial = new List<int>();
            funds_income = new List<List<int>>();
            funds_max = new List<int>();
            loot_groups = new List<LootGroupVO>();
            buildings_initial = new List<UnitLocationVO>();
            units_initial = new List<UnitLocationVO>();
            objective_ids = new List<string>();
            unit_class_ids_allowed = new List<Dictionary<string, List<string>>>();
            extensions = new Dictionary<string, object>();
            senso_spawn_positions = new List<LocationVO>();
            deck_overrides = new List<UnitDeckVO>();
        }

        /// <summary>
        /// Only funds_income is copied two levels deep, so each inner income list is separate. The
        /// other lists and extensions are new containers holding the same element objects, so
        /// editing a LootGroupVO or an allowed-class dictionary through the copy changes the
        /// original's too. senso_spawn_positions is assigned directly and stays the same list
        /// instance.
        /// </summary>
        public MatchSettingsVO(MatchSettingsVO original)
        {
            this.id = original.id;
            this.type = original.type;
            this.trigger_ids = new List<string>(original.trigger_ids);
            this.funds_initial = new List<int>(original.funds_initial);
            this.funds_income = new List<List<int>>();
            foreach (List<int> funds_income_sub in original.funds_income)
            {
                this.funds_income.Add(new List<int>(funds_income_sub));
            }
            this.funds_max = new List<int>(original.funds_max);
            this.weather = original.weather;
            this.ai = original.ai;
            this.loot_groups = new List<LootGroupVO>(original.loot_groups);
            this.buildings_initial = new List<UnitLocationVO>(original.buildings_initial);
            this.units_initial = new List<UnitLocationVO>(original.units_initial);
            this.unit_class_ids_allowed = new List<Dictionary<string, List<string>>>(original.unit_class_ids_allowed);
            this.objective_ids = new List<string>(original.objective_ids);
            this.points_scoring = original.points_scoring;
            this.unit_loot_drop = original.unit_loot_drop;
            this.extensions = new Dictionary<string, object>(original.extensions);
            this.senso_spawn_positions = original.senso_spawn_positions;
            this.deck_overrides = new List<UnitDeckVO>(original.deck_overrides);
            this.staticMatchData = original.staticMatchData;
            this.funds_active = original.funds_active;
            this.object_points_reset_on_new_turn = original.object_points_reset_on_new_turn;
            this.object_points_only_on_your_turn = original.object_points_only_on_your_turn;
        }

        public string type;
        public List<string> trigger_ids;
        public List<int> funds_initial;
        public List<List<int>> funds_income;
        public List<int> funds_max;
        public string weather;
        public string ai;
        public List<LootGroupVO> loot_groups;
        public List<UnitLocationVO> buildings_initial;
        public List<UnitLocationVO> units_initial;
        public List<Dictionary<string, List<string>>> unit_class_ids_allowed;
        public List<string> objective_ids;
        public bool points_scoring;
        public bool unit_loot_drop;
        public Dictionary<string, object> extensions;
        public List<LocationVO> senso_spawn_positions;
        public List<UnitDeckVO> deck_overrides;
        public bool object_points_reset_on_new_turn;
        public bool object_points_only_on_your_turn;
        public string staticMatchData;
        public bool funds_active = true;
        public const string LATEST_VERSION_KEY = "match_settings_version";
        public const int LATEST_VERSION_VALUE = 1;

        public string id { get; set; }
        /// <summary>
        /// Equality checks only four things: the first initial funds value, weather, and
        /// trigger_ids and objective_ids in order; id, type, units, loot and the rest are ignored.
        /// An empty funds_initial counts as 0, so [] equals [0], and [500, 300] equals [500, 999]
        /// because only the first entry is compared. A null argument or one of another type returns
        /// false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is MatchSettingsVO))
                return false;

            MatchSettingsVO match_settings = obj as MatchSettingsVO;

            // Funds
            if (funds_initial.FirstOrDefault() != match_settings.funds_initial.FirstOrDefault())
                return false;

            // Weather
            if (weather != match_settings.weather)
                return false;

            // Triggers
            if (trigger_ids.Count != match_settings.trigger_ids.Count)
                return false;

            for (int i = 0; i < trigger_ids.Count; ++i)
            {
                if (trigger_ids[i] != match_settings.trigger_ids[i])
                    return false;
            }

            // Objectives
            if (objective_ids.Count != match_settings.objective_ids.Count)
                return false;

            for (int i = 0; i < objective_ids.Count; ++i)
            {
                if (objective_ids[i] != match_settings.objective_ids[i])
                    return false;
            }

            // Default return
            return true;
        }

        /// <summary>
        /// Hashes the fields that Equals compares, so equal settings hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            // Mixes the same four inputs with a factor of 31 and wraps on overflow in the default
            // unchecked context. For example, funds 100, null weather, 2 triggers and 1 objective
            // give 100, then 3100, 96102 and 2979163. Only the trigger and objective counts are
            // hashed, so lists that Equals treats as equal still hash alike.
            int hash = funds_initial.FirstOrDefault();
            hash = hash * 31 + (weather != null ? weather.GetHashCode() : 0);
            hash = hash * 31 + trigger_ids.Count;
            hash = hash * 31 + objective_ids.Count;
            return hash;
        }
    }
}

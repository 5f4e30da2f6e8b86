/*
 * Data for one match: identifiers, raw settings and turn strings, players, rewards and a string
 * metadata map. The nudge_timer, time_lock and playerSetupDone properties read typed values out of
 * metadata, and Unlock removes the skirmish lock key from it.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace RalveZa
{
    public class MatchVO
    {
        private const string NUDGE_TIMER_META_KEY = "nudge_timer";
        private const string REWARD_TIME_LOCK_META_KEY = "daily_reward_time_lock";
        private const string SKIRMISH_TIME_LOCK_META_KEY = "time_lock";

        public static string PLAYER_MATCH_SETTINGS_PREFIX = "match_player_settings_";

        public int update_sequence;
        public string match_id;
        public string match_type;
        public string match_template_id;
        public string match_settings;
        public string map_id;
        public string state;
        public string current_turn_id;
        public string winner_id;
        public bool is_surrender;

        public List<PlayerVO> players;

        public List<string> chat_ids;

        public string turn_actions;
        public string final_snapshot;
        public Dictionary<string, int> match_reward_currency;
        public Dictionary<string, string> metadata;
        public string item_inventory_server_url;
        public int turns;
        public long date_updated;

        /// <summary>
        /// Reads as -1 when metadata is null or lacks the key; otherwise the stored text must parse
        /// as a long, or Int64.Parse throws. The setter writes the value back as text and needs
        /// metadata to be non-null.
        /// </summary>
        public long nudge_timer
        {
            get
            {
                if (metadata != null && metadata.ContainsKey(NUDGE_TIMER_META_KEY))
                {
                    return Int64.Parse(metadata[NUDGE_TIMER_META_KEY]);
                }

                return -1;
            }

            set { metadata[NUDGE_TIMER_META_KEY] = value.ToString(); }
        }

        /// <summary>
        /// The daily reward lock wins over the skirmish lock when both keys exist. After Unlock
        /// removes only the skirmish key, this can therefore still return the reward lock value.
        /// Returns -1 when neither key is present.
        /// </summary>
        public long time_lock
        {
            get
            {
                if (metadata == null)
                {
                    return -1;
                }

                if (metadata.ContainsKey(REWARD_TIME_LOCK_META_KEY))
                {
                    return Int64.Parse(metadata[REWARD_TIME_LOCK_META_KEY]);
                }

                if (metadata.ContainsKey(SKIRMISH_TIME_LOCK_META_KEY))
                {
                    return Int64.Parse(metadata[SKIRMISH_TIME_LOCK_META_KEY]);
                }

                return -1;
            }
        }

        public bool playerSetupDone
        {
            // Counts keys that contain the prefix anywhere, not only at the start. With two
            // players and keys match_player_settings_a and match_player_settings_b, 2 >= 2 gives
            // true; with no players it is true at once. Throws if metadata or players is null.
            get { return metadata.Keys.Count(k => k.Contains(PLAYER_MATCH_SETTINGS_PREFIX)) >= players.Count; }
        }

        public void Unlock()
        {
            metadata.Remove(SKIRMISH_TIME_LOCK_META_KEY);
        }

        public override string ToString()
        {
            return update_sequence + "\n"
                                   + match_id + "\n" + match_type + "\n"
                                   + match_template_id + "\n" + match_settings + "\n" + map_id + "\n"
                                   + state + "\n" + current_turn_id + "\n"
                                   + winner_id + "\n" + is_surrender + "\n"
                                   + string.Join(",", players.Select(p => p.ToString()).ToArray()) + "\n"
                                   + chat_ids + "\n" + turn_actions + "\n"
                                   + final_snapshot + "\n" + match_reward_currency + "\n"
                                   + String.Join(",", metadata.Values.ToArray()) + "\n"
                                   + item_inventory_server_url + "\n"
                                   + turns + "\n" + date_updated;
        }
    }
}

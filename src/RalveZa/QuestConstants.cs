/*
 * Shared string keys for quest code, grouped by prefix as quest types, quest states and tag ids.
 * They are static fields that are not readonly, so any code can reassign them.
 */
namespace RalveZa
{
    public class QuestConstants
    {
        public static string QUEST_LOGIN = "quest_login";
        public static string QUEST_DAILY = "quest_daily";
        public static string QUEST_GACHA = "quest_gacha";
        public static string QUEST_LEADERBOARD_REWARD = "quest_leaderboard_reward";
        public static string QUEST_SKIRMISH_REWARD = "quest_skirmish_reward";

        /// <summary>
        /// The three state values are distinct strings, suitable for comparison against a quest's
        /// state field.
        /// </summary>
        public static string QUEST_STATE_READY = "quest_state_ready";
        public static string QUEST_STATE_LOCKED = "quest_state_locked";
        public static string QUEST_STATE_COMPLETED = "quest_state_completed";

        public static string QUEST_CATALOG_TAG_ID = "quest";
        public static string QUEST_VIEWED_TAG_ID = "quest_viewed";

		public static string QUEST_CHECKLIST = "checklist";
    }
}

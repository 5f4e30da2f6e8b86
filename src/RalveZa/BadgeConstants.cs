/*
 * Holds the string keys for badge categories as public static fields of one class. Each value is
 * the lower-case form of its field name, such as "badge_news" for BADGE_NEWS. The fields are
 * neither const nor readonly, so a reassignment at runtime is seen by every later reader.
 */
namespace RalveZa
{
    public class BadgeConstants {
        public static string BADGE_BATTLES = "badge_battles";
        public static string BADGE_COMPLETED_BATTLES = "badge_completed_battles";
        public static string BADGE_ACHIEVEMENTS = "badge_achievements";
        public static string BADGE_CAMPAIGN = "badge_campaign";
        public static string BADGE_CORE_PRIMARY = "badge_core_primary";
        public static string BADGE_CORE_SECONDARY = "badge_core_secondary";
        public static string BADGE_DECK_PRIMARY = "badge_deck_primary";
        public static string BADGE_DECK_SECONDARY = "badge_deck_secondary";
        public static string BADGE_LEADERBOARD = "badge_leaderboard";
        public static string BADGE_QUESTS_READY = "badge_quests_ready";
        public static string BADGE_PROGRESSION_PRIMARY = "badge_progression_primary";
        public static string BADGE_NEWS = "badge_news";
        public static string BADGE_INBOX = "badge_inbox";
        public static string BADGE_NEWS_PORTAL = "badge_news_portal";
        public static string BADGE_INBOX_PORTAL = "badge_inbox_portal";
        public static string BADGE_HELPSHIFT = "badge_helpshift";
        public static string BADGE_HELPSHIFT_SETTINGS = "badge_helpshift_settings";
        public static string BADGE_INCOMPLETE_CHALLENGES = "badge_incomplete_challenges";
        public static string BADGE_NEW_CHALLENGES = "badge_new_challenges";
    }
}

/*
 * Declares a navigation condition delegate that returns a bool, plus enums for leaderboard,
 * notification and operation types.
 */
namespace RalveZa
{
    public delegate bool NavigationConditionFullfilledHandler();

    public enum LeaderboardType
    {
        LEADERBOARD_CLEAR,
        LEADERBOARD_GLOBAL,
        LEADERBOARD_FRIENDS,
        LEADERBOARD_ALLIANCE
    }

    public enum NotificationType
    {
        MATCHES,
        INVITE,
        BATTLEFRONTS,
        QUESTS,
        NEWS,
        LEADERBOARD_REWARD,
        LEADERBOARD_REFRESH,
        EVENTS
    }

    public enum OperationType
    {
        DELETE,
        UPDATE,
        ADD,
        COMPLETE,
        SET,
        MATCHMAKING
    }
}

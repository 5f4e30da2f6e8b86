/*
 * Declares enums for level-up reward tiers and leaderboard score states.
 */
namespace RalveZa
{
    public enum LevelUpRewardLevelTier
    {
        CURRENT,
        NEXT
    }

    public enum LeaderboardScoreState
    {
        LeaderboardScoreStateEmpty,
        LeaderboardScoreStateDefault
    }
}

using strange.extensions.promise.impl;
using System.Collections.Generic;
using RalveZa;

namespace RalveZa
{
    /// <summary>
    /// This service is a temporary solution to handle the user's Login Calendar.
    /// </summary>
    public interface ILoginCalendarService
    {
        /// <summary>
        /// Inits this instance with the relevant leaderboard and achievements.
        /// </summary>
        /// <param name="leaderboardVo">Leaderboard vo.</param>
        void Init(LeaderboardVO leaderboardVo);

        /// <summary>
        /// Determines whether this instance is initialized.
        /// </summary>
        /// <returns><c>true</c> if this instance is initialized; otherwise, <c>false</c>.</returns>
        bool IsInitialized();

        /// <summary>
        /// Gets the login calendar achievement rewards.
        /// </summary>
        /// <param name="achievementId">Achievement identifier.</param>
        void GetLoginCalendarReward(string achievementId);

        /// <summary>
        /// Determines if a calendar reward is ready for claiming.
        /// </summary>
        /// <returns><c>true</c> if is login calendar reward ready; otherwise, <c>false</c>.</returns>
        bool IsLoginCalendarRewardReady();

        /// <summary>
        /// Determines if this instance has at least one login calendar achievement.
        /// </summary>
        /// <returns><c>true</c> if this instance has is event active; otherwise, <c>false</c>.</returns>
        bool HasActiveSeasons();

        /// <summary>
        /// Determines if this instance is a new season.
        /// </summary>
        /// <returns><c>true</c> if this instance is new season; otherwise, <c>false</c>.</returns>
        bool HasNewSeasonStarted();

        /// <summary>
        /// Calculates the time left in current season (in seconds).
        /// </summary>
        /// <returns>The left in current season.</returns>
        long TimeLeftInCurrentSeason();

        /// <summary>
        /// Calculates the time until next reward (in seconds).
        /// </summary>
        /// <returns>The until next reward.</returns>
        long TimeUntilNextReward();

        /// <summary>
        /// Login Achievement list of all reward instances.
        /// </summary>
        /// <returns>Available login rewards.</returns>
        IEnumerable<AchievementVO> LoginAchievements();

        /// <summary>
        /// Gets achievement instance that is ready.
        /// </summary>
        /// <returns>The ready to claim login achievement.</returns>
        AchievementVO ReadyToClaimLoginAchievement();

        /// <summary>
        /// Gets the login achievements rewards.
        /// </summary>
        /// <returns>A promise of a reward list for all rewards for this achievement (product instance).</returns>
        /// <param name="productEntryId">Product entry identifier.</param>
        Promise<List<ProductRecordVO>> LoginAchievementsRewards(string productEntryId);

        /// <summary>
        /// Gets the leaderboard VO.
        /// </summary>
        /// <returns>The leaderboard VO.</returns>
        LeaderboardVO GetLeaderboardVO();

        /// <summary>
        /// Gets the generic reward for product entry identification.
        /// </summary>
        /// <returns>The generic reward for entry identifier.</returns>
        /// <param name="productEntryId">Product entry identifier.</param>
        ProductEntryVO GetGenericRewardForEntryId(string productEntryId);
    }
}

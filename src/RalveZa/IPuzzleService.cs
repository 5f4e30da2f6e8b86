using RalveZa.BattleCore;

namespace RalveZa {
    /// <summary>
    /// Tracks viewed missions and challenge counts; Init before querying.
    /// </summary>
    public interface IPuzzleService {
        /// <summary>
        /// Loads saved view state.
        /// </summary>
        void Init();

        /// <summary>
        /// Has a mission been viewed yet?
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has viewed mission the specified missionId; otherwise, <c>false</c>.
        /// </value>
        /// <param name='missionId'>Mission identifier.</param>
        bool IsMissionViewed(string missionId);

        /// <summary>
        /// Marks a mission as having viewed
        /// </summary>
        /// <param name='missionId'>Mission identifier.</param>
        void SetMissionAsViewed(string missionId);

        /// <summary>
        /// Force a save of the view state
        /// </summary>
        void SaveViewedMissionState();

        /// <summary>
        /// Gets the number of mission puzzles that the player has started but not yet won
        /// </summary>
        /// <returns>The number incomplete challenges.</returns>
        int GetNumIncompleteChallenges();

        /// <summary>
        /// Gets the number of challenges that the player has not yet viewed
        /// </summary>
        /// <returns>The number new puzzles.</returns>
        int GetNumNewChallenges();
    }
}

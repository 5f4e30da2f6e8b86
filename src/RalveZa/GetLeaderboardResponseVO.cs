using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// Rows of a leaderboard from offset_index on, the rows around the player's own, and the ids
    /// of the leaderboards in play.
    /// </summary>
    public class GetLeaderboardResponseVO : NetworkResponseVO
    {
        public List<ScoreVO> scores;
        public List<RankVO> scores_myrank;
        public int offset_index;
        public List<string> available_leaderboard_ids;
    }
}

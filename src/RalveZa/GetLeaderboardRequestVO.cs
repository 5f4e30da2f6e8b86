using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// Asks for maxScores rows of the leaderboard leaderboardType from the row offset_index on, and
    /// the rows of the scopes scope_ids (such as the player's own). With metadata
    /// {"get-available-leaderboard-ids"} it asks for the leaderboards in play instead.
    /// </summary>
    public class GetLeaderboardRequestVO : NetworkRequestVO<GetLeaderboardResponseVO>
    {
        public string leaderboardType;
        public List<string> scope_ids;
        public int offset_index;
        public int max_scores;
        public Dictionary<string, string> metadata;

        public GetLeaderboardRequestVO()
            : base("leaderboard/get")
        {
        }

        public GetLeaderboardRequestVO(string leaderboardType, List<string> scopeIds, int offsetIndex, int maxScores)
            : this()
        {
            this.leaderboardType = leaderboardType;
            scope_ids = scopeIds;
            offset_index = offsetIndex;
            max_scores = maxScores;
        }
    }
}

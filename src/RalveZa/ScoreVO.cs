using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// A player's row of a leaderboard: who, the score (-1 when none) and the rewards of the row.
    /// </summary>
    public class ScoreVO
    {
        public string turbo_user_id;
        public string name;
        public string photo_url;
        public long score;
        public List<ProductRecordVO> reward_records;

        /// <summary>
        /// Makes this a placeholder row for tests. The row's place is given by the key the model
        /// keeps it under, so rank is not stored.
        /// </summary>
        public void DummyScore(int rank, string turboUserId, string name, long score)
        {
            turbo_user_id = turboUserId;
            this.name = name;
            this.score = score;
        }
    }
}

/*
 * Keeps leaderboard scores in a dictionary keyed by position, built in one pass by the
 * constructor. The first list is stored under keys 0 to n-1. If the user is not in it, the rank
 * list follows under keys starting at offsetIndex. orderedScores returns the entries in key order.
 * IsLowerBoundReached and IsUpperBoundReached compare offsetIndex and the stored keys against
 * totalSize. userIndex and separatorIndex record where the user and the boundary between the two
 * lists fall.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

namespace RalveZa
{
    public class LeaderboardModel
    {
        public Dictionary<int, ScoreVO> scoresDictionary = new Dictionary<int, ScoreVO>();
        public Dictionary<int, ScoreVO> secondaryScoresDictionary = new Dictionary<int, ScoreVO>();
        public LeaderboardVO leaderboardVO;

        public int offsetIndex;
        public int totalSize;
        /// <summary>
        /// Stays -1 when neither list holds an entry with the given user id.
        /// </summary>
        public int userIndex = -1;
        public bool hasRequest;
        public bool containsUser;
        /// <summary>
        /// Stays -1 when the user is in the first list or that list is null.
        /// </summary>
        public int separatorIndex = -1;
        public bool containsUserInTopEntries;
        private string userId;

        public LeaderboardModel(LeaderboardVO leaderboardVO, List<ScoreVO> scores = null, List<RankVO> scoresMyRank = null, string userId = "", int offsetIndex = 0, int totalSize = 10)
        {
            this.offsetIndex = offsetIndex;
            this.totalSize = totalSize;
            this.containsUserInTopEntries = false;
            this.leaderboardVO = leaderboardVO;

            if (scores == null)
            {
                // With no scores the dictionary is null: orderedScores then returns null and
                // IsUpperBoundReached returns true.
                scoresDictionary = null;
                return;
            }
            int i = 0;
            foreach (ScoreVO scoreVO in scores)
            {
                if (string.Equals(scoreVO.turbo_user_id, userId))
                {
                    containsUser = true;
                    containsUserInTopEntries = true;
                    userIndex = i;
                }
                scoresDictionary.Add(i, scoreVO);
                i++;
            }

            // When the user is already in the first list, no separator is set and the rank list is
            // ignored.
            if (containsUserInTopEntries) return;

            separatorIndex = i;

            int j = 0;
            // The rank list is only used when it holds at least two entries.
            if (scoresMyRank != null && scoresMyRank.Count > 1)
            {
                foreach (RankVO scoreRankVO in scoresMyRank)
                {
                    if (string.Equals(scoreRankVO.score.turbo_user_id, userId))
                    {
                        containsUser = true;
                        // userIndex counts list positions, not keys. For example, with 3 top
                        // entries and the user second in the rank list, userIndex is 4 whatever
                        // offsetIndex is.
                        userIndex = i;
                    }
                    // With 3 top entries and offsetIndex 20, the keys are 0, 1, 2, 20, 21 and so
                    // on. Dictionary.Add throws if offsetIndex + j equals a key that is already
                    // stored.
                    scoresDictionary.Add(this.offsetIndex + j, scoreRankVO.score);
                    i++;
                    j++;
                }
            }
        }

        public bool IsLowerBoundReached()
		{
            return offsetIndex == 0;
        }

        public bool IsUpperBoundReached()
        {
            // With totalSize 10, this is true once key 9 is present.
            return scoresDictionary == null || scoresDictionary.ContainsKey(totalSize - 1);
        }

        public List<KeyValuePair<int, ScoreVO>> orderedScores
        {
            get
            {
                // Builds a new list, sorted by key, on every read.
                return scoresDictionary == null ? null : scoresDictionary.OrderBy(s => s.Key).ToList();
            }
        }

        public List<KeyValuePair<int, ScoreVO>> secondaryScores
        {
            get
            {
                // The constructor never adds to secondaryScoresDictionary, so this is empty unless
                // other code fills it.
                return secondaryScoresDictionary == null ? null : secondaryScoresDictionary.OrderBy(s => s.Key).ToList();
            }
        }

        /// <summary>
        /// Builds 100 scores through DummyScore, each seeded with its index i.
        /// </summary>
        public List<ScoreVO> GenerateTestModel()
        {
            List<ScoreVO> scores = new List<ScoreVO>();
            for (int i = 0; i < 100; i++)
            {
                ScoreVO scoreVO = new ScoreVO();
                scoreVO.DummyScore(i, "dummy_" + i, "dummy_" + i, i);
                scores.Add(scoreVO);
            }
            return scores;
        }

        public long GetEndDate()
        {
            return leaderboardVO.date_end;
        }
    }
}

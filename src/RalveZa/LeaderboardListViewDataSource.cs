/*
 * Turns (position, score) pairs into leaderboard cell data with a one-based rank and a flag for
 * the current user's row. Prize records can be attached per row by matching the rank against
 * "low-high" rank ranges in the leaderboard's reward list, then each row is built. Existing views
 * at an index are re-initialised instead of created again, so rebuilding reuses cells.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace RalveZa
{
	public class LeaderboardListViewDataSource : DefaultListViewDataSource<KeyValuePair<int, ScoreVO>, LeaderboardScoreCellInfo, LeaderboardScoreCellView>
	{
		[Inject]
		public IUserModel userModel { get; set; }
		
		[Inject]
		public IProductService productService { get; set; }
		
		/// <summary>
		/// Last parent and row used by ConfigureListWithStrikePrizes.
		/// </summary>
		GameObject rewardParent;
		int rewardIndex = -1;

        public override List<LeaderboardScoreCellInfo> TransformInputToOutputData(List<KeyValuePair<int, ScoreVO>> input)
		{
			List<LeaderboardScoreCellInfo> outputList = new List<LeaderboardScoreCellInfo>();

			// A null input yields an empty list, since this loop runs zero times.
			if (input == null)
			{
				for (int i = 0; i < 0; i++)
				{
					LeaderboardScoreCellInfo info = new LeaderboardScoreCellInfo();
					outputList.Add(info);
				}
			}
			else
			{
				foreach(KeyValuePair<int, ScoreVO> scoreVO in input)
				{
					// The key is a zero-based position, so key 0 becomes rank 1.
					LeaderboardScoreCellInfo info = new LeaderboardScoreCellInfo(scoreVO.Value, scoreVO.Key + 1);
					info.isCurrentUser = scoreVO.Value.turbo_user_id == userModel.id;
					outputList.Add(info);
				}
			}
			
			return outputList;
		}

        /// <summary>
        /// Each reward entry's "leaderboard_rank" is an inclusive "low-high" range; the first range
        /// containing the rank wins, e.g. "4-10" covers rank 7. Returns an empty string when no
        /// range matches.
        /// </summary>
        public string GetStrikePrizeForRank(int rank, LeaderboardModel model)
        {
            string prizeId = string.Empty;

            foreach(var rewardIdMap in model.leaderboardVO.reward_ids)
            {
                string rankString = rewardIdMap["leaderboard_rank"];
                // int.Parse throws on non-numeric text, and a range with no '-' makes the [1]
                // index throw.
                int lowerBound = int.Parse(rankString.Split(new char[] {'-'})[0]);
                int upperBound = int.Parse(rankString.Split(new char[] {'-'})[1]);

                if(rank >= lowerBound && rank <= upperBound)
                {
                    prizeId = rewardIdMap["reward"];
                    break;
                }
            }

            return prizeId;
        }

		public void ConfigureListWithStrikePrizes(GameObject parent, LeaderboardModel model)
		{
			rewardParent = parent;
			for (int i = 0; i < GetOutputData().Count; i++)
			{
                string strikePrize = GetStrikePrizeForRank(_outputData[i].rank, model);
                rewardIndex = i;
                
                ProductEntryVO entry = productService.GetCachedProduct(strikePrize);
                // Any earlier reward records are replaced with a fresh copy of the cached
                // product's records.
                _outputData[rewardIndex].scoreVO.reward_records = new List<ProductRecordVO>();
                foreach(ProductRecordVO record in entry.product_records)
                {
                    _outputData[rewardIndex].scoreVO.reward_records.Add(record);
                }
				ViewForIndex(rewardIndex, rewardParent);
			}
		}

        public override void ConfigureList(GameObject parent)
        {
            // Unlike the base, the view list isn't cleared, so rows that already have views are
            // re-initialised in place.
            for (int i = 0; i < GetOutputData().Count; i++)
            {
                ViewForIndex(i, parent);
            }
        }

        public override LeaderboardScoreCellView ViewForIndex(int index, GameObject parent)
        {
            // A view is reused only when one already exists at this index.
            if(_viewList != null && _viewList.Count > index && _viewList[index] != null)
            {
                _viewList[index].Init(_outputData[index]);
                return _viewList[index];
            }
            else
            {
                return base.ViewForIndex(index, parent);
            }
        }
	}
}

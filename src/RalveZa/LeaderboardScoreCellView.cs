/*
 * Shows one leaderboard row. LeaderboardScoreCellInfo picks the row's state: the parameterless
 * constructor gives an empty placeholder row, and the other constructor gives a default row for a
 * score and rank. Init stores the info and switches between the empty and default content roots.
 * Only the default state fills in the name, score, rank, tint colour, row shading, photo and
 * rewards.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa
{
	public class LeaderboardScoreCellInfo
	{
		public ScoreVO scoreVO;
		public int rank;
		public bool isCurrentUser;
		public LeaderboardScoreState scoreState;

		public LeaderboardScoreCellInfo()
		{
			scoreState = LeaderboardScoreState.LeaderboardScoreStateEmpty;
		}
		
		public LeaderboardScoreCellInfo(ScoreVO scoreVO, int rank)
		{
			this.scoreVO = scoreVO;
			this.rank = rank;
			scoreState = LeaderboardScoreState.LeaderboardScoreStateDefault;
		}
	}
	
	public class LeaderboardScoreCellView : CellView<LeaderboardScoreCellInfo>
	{
		public LocalizedLabel userIdLabel;
		public LocalizedLabel scoreLabel;
		public LocalizedLabel scoreLabelWithReward;
		public LocalizedLabel rankLabel;
		public UISprite portraitFrame;
		
		public Color otherColor;
		public Color yourColor;
		public Color rank1Color;
		public Color rank2Color;
		public Color rank3Color;
		public List<UISprite> tintSprites;
		UISprite backgroundSprite;
		public UISprite bgDarkener;
		public GameObject itemWithRewardRoot;
		public GameObject itemNoRewardsRoot;
		public RewardWindowView rewards;
		public ImageLoadingView imageLoading;
		
		public GameObject leaderboardStateEmptyContent;
		public GameObject leaderboardStateDefaultContent;
		public Animator leaderboardAnimator;

		LeaderboardScoreCellInfo info;
		
		public override void Init(LeaderboardScoreCellInfo info)
		{
			if (info == null)
			{
				return;
			}

			this.info = info;
			SetVisualState(info.scoreState);
		}

		public void SetVisualState(LeaderboardScoreState leaderboardState)
		{
			// Any other state value changes neither content root.
			switch (leaderboardState)
			{
				case LeaderboardScoreState.LeaderboardScoreStateEmpty:
					leaderboardStateEmptyContent.SetActive(true);
					leaderboardStateDefaultContent.SetActive(false);
					break;
				case LeaderboardScoreState.LeaderboardScoreStateDefault:
					leaderboardStateEmptyContent.SetActive(false);
					leaderboardStateDefaultContent.SetActive(true);
					InitDefaultState();
					break;
			}
		}

		private void InitDefaultState()
		{
			userIdLabel.localizedText = info.scoreVO.name;
			// A score of -1 is shown as a single space in both score labels.
			scoreLabel.localizedText = info.scoreVO.score == -1 ? " " : info.scoreVO.score.ToString();
			scoreLabelWithReward.localizedText = info.scoreVO.score == -1 ? " " : info.scoreVO.score.ToString();

			if (backgroundSprite == null)
			{
				backgroundSprite = GetComponent<UISprite>();	
			}
			
			// Rank colours take precedence over the current-user colour: a current user ranked 2
			// gets rank2Color, and yourColor only applies from rank 4 upward or to ranks below 1.
			Color color = otherColor;
			if (info.rank == 1)
			{
				color = rank1Color;
			}
			else if (info.rank == 2)
			{
				color = rank2Color;
			}
			else if (info.rank == 3)
			{
				color = rank3Color;
			}
			else if (info.isCurrentUser)
			{
				color = yourColor;
			}

			foreach (UISprite sprite in tintSprites)
			{
				sprite.color = color;
			}

			if (!string.IsNullOrEmpty(info.scoreVO.photo_url) && imageLoading != null)
			{
				imageLoading.SetImageUrl(info.scoreVO.photo_url);
			}

			rankLabel.localizedText = info.rank.ToString();

			if (bgDarkener != null)
			{
				// Odd ranks get the darker 0.3 alpha and even ranks get 0.1, so rank 3 is 0.3 and
				// rank 4 is 0.1; a negative odd rank has remainder -1 and also gets 0.1.
				if (info.rank % 2 > 0)
				{
					bgDarkener.alpha = 0.3f;
				}
				else
				{
					bgDarkener.alpha = 0.1f;
				}	
			}

			// Rewards show only when the score has a reward list and the rewards view is assigned;
			// an empty list still selects the reward layout.
			bool hasRewards = info.scoreVO.reward_records != null && rewards != null;
			itemWithRewardRoot.SetActive(hasRewards);
			itemNoRewardsRoot.SetActive(!hasRewards);

			if (hasRewards)
			{
				// A reused cell drops the rewards of its earlier score first.
				rewards.ClearCurrentRewards();
				foreach (ProductRecordVO rewardRecord in info.scoreVO.reward_records)
				{
					rewards.AddRewardProcuct(rewardRecord.id, rewardRecord.quantity);
				}
			}
		}
		
		/// <summary>
		/// backgroundSprite is fetched only in InitDefaultState, so this expects a default-state
		/// Init to have run first.
		/// </summary>
		public bool isVisible()
		{
			return backgroundSprite.isVisible;
		}
	}
}

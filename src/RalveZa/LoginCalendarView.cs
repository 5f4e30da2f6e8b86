/*
 * Shows the login calendar's season score: it writes the score value to a label and rebuilds the
 * season reward window from the score's reward records.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa {
	public class LoginCalendarView : View {
		public GameObject contentView;
		public GameObject errorContentView;
		public LoginCalendarEntryView dayEntryPrefab;
		public UIGrid dayGrid;
		public LocalizedLabel maxStarPower;
		public RewardWindowView seasonReward;
		public BasicButtonView seasonRewardInfoButton;
		public ToolTipView seasonRewardToolTip;
		public TimerView seasonEndsTimer;
		public TimerView nextRewardTimer;
		public LocalizedLabel prizeAvailableLabel;
		public GameObject newSeasonGo;

		public ScoreVO score;

		public void SetScore(ScoreVO sc) {
			score = sc;
			maxStarPower.SetLabel(sc.score.ToString());
			// The old rewards are always cleared first, so a score with no reward records leaves
			// the window empty.
			UpdateRewards();
		}
		public void UpdateRewards() {
			seasonReward.ClearCurrentRewards();
			if(score != null && score.reward_records != null && score.reward_records.Count > 0)
			{
				foreach(ProductRecordVO reward in score.reward_records) {
					seasonReward.AddRewardProcuct(reward.id, reward.quantity);
				}
			}
		}
	}
}

/*
 * Holds the scene references that LeaderboardSeasonRewardsMediator fills with the season reward
 * tier, its starpower and the info button.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa {
    public class LeaderboardSeasonRewardsView : View {
        public GameObject contents;
        public LocalizedLabel rewardTierLabel;
        public LocalizedLabel starPower;
        public RewardWindowView seasonReward;
        public BasicButtonView seasonRewardInfoButton;
    }
}

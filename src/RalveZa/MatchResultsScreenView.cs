/*
 * Holds the results screen's scene references and turns the mediator's data into visible panels.
 * While populating, the mediator calls the reward and button setters, which activate each reward
 * panel only for a relevant amount. Later it calls PresentContents, which hides empty grids,
 * decides on the no-rewards indicator, animates each active panel and starts the win or loss
 * particles. viewingPlayerWon and isSurrender are set by the mediator and read by the label,
 * button and particle logic. showingRetry links SetButtons to PresentContents so that a retry
 * state keeps the no-rewards indicator hidden.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
    public class MatchResultsScreenView : View
    {
        public Animator bgItemAnimator;
        public Animator victoryMeshAnimator;
        public Animator lossMeshAnimator;
        public LocalizedLabel playerName;
        public LocalizedLabel victoryLossLabel;
        public LocalizedLabel forfeitLabel;

        public BasePresentableView rewardsContainerPresentable;

        public UIGrid rewardsMainGrid;
        public UIGrid rewardsGrid;
        public UIGrid currencyGrid;

        public Transform currencyParent;

        public InputDetectable hurryInputDetectable;
        public LoadingIndicatorView resultsLoadingIndicator;

        public GameObject noRewardsIndicator;

        [Header("Transition")]
        public HudTurnTransitionView turnTransitionView;
        public float transitionDuration = 2.0f;
        /// <summary>
        /// Seconds the mediator waits between the tower intro and showing the rewards.
        /// </summary>
        public float transitionExitDuration = 0.3f;
        /// <summary>
        /// Seconds the mediator waits before starting the currency trails.
        /// </summary>
        public float delayBeforeMoneyTrails = 2.0f;

        [Header("Results Area")]
        public LocalizedLabel matchEndReasonLabel;
        public MatchResultsPlayerProfileView leftPlayer;
        public MatchResultsPlayerProfileView rightPlayer;

        [Header("Cred Reward")]
        public BasePresentableView credRewardPresentable;
        public LocalizedLabel credRewardAmountLabel;

        [Header("Leaderboard Points")]
        public BasePresentableView leaderboardPointsPresentable;
        public LocalizedLabel leaderboardPointsDescriptionLabel;
        public LocalizedLabel leaderboardPointsValueLabel;

        [Header("Leaderboard Rank")]
        public BasePresentableView leaderboardRankPresentable;
        public LocalizedLabel leaderboardRankDescriptionLabel;
        public LocalizedLabel leaderboardRankValueLabel;

        [Header("Hard Currency Reward")]
        public BasePresentableView hardRewardPresentable;
        public LocalizedLabel hardRewardAmountLabel;
        public GameObject hardRewardTrailSource;

        [Header("Soft Currency Reward")]
        public BasePresentableView softRewardPresentable;
        public LocalizedLabel softRewardAmountLabel;
        public BasePresentableView softRewardBoostPresentable;
        public GameObject softRewardTrailSource;

        [Header("Gacha Reward")]
        public BasePresentableView gachaRewardPresentable;
        public LocalizedLabel gachaRewardLabel;
        public UITexture gachaTexture;
        public BundledImageView gachaImage;

        [Header("Gacha Slots Full")]
        public BasePresentableView gachaFullPresentable;

        [Header("Rewards")]
        public BasePresentableView rewardsPresentable;

        [Header("Buttons")]
        public GameObject buttonContainer;
        public ExitMatchButtonView backButton;
        public RematchButtonView rematchButton;
        public GameObject rematchButtonGroup;

        [Header("Particles")]
        public GameObject winParticleParent;
        public GameObject lossParticleParent;

        /// <summary>
        /// Looks up the BasePresentableView on this object on first use and caches it; the mediator
        /// listens to its hiding and hidden signals.
        /// </summary>
        public BasePresentableView presentableView { get { if (_presentableView == null) { _presentableView = GetComponent<BasePresentableView>(); } return _presentableView; } }
        public bool viewingPlayerWon { get; set; }
        public bool isSurrender { get; set; }

        private BasePresentableView _presentableView;

        [AudioKeyProperty]
        public string[] audioKeysVictoryVoice;
        [AudioKeyProperty]
        public string[] audioKeysVictoryMusic;
        [AudioKeyProperty]
        public string[] audioKeysDefeatVoice;
        [AudioKeyProperty]
        public string[] audioKeysDefeatMusic;

        /// <summary>
        /// Set by SetButtons for a PVE campaign loss. PresentContents reads it to keep the
        /// no-rewards indicator hidden.
        /// </summary>
        private bool showingRetry = false;

        public void PresentContents(bool animated, List<ItemVO> balanceUpdate)
        {
            // hide the rewards grid (including label) if there are no rewards
            rewardsGrid.repositionNow = true;
            // Both grids are flagged to reposition, since the setters may have changed which
            // children are active.
            currencyGrid.repositionNow = true;
            
            var hasRewards = false;
            // hasRewards is true as soon as any direct child of the rewards grid is active;
            // otherwise the whole grid, label included, is hidden.
            foreach (var child in rewardsGrid.transform.GetChildren())
            {
                if (child.gameObject.activeSelf) { hasRewards = true; break; }
            }

            rewardsGrid.gameObject.SetActive(hasRewards);

            // show the no rewards indicator
            var hasCurrencies = false;
            foreach (var child in currencyParent.GetChildren())
            {
                if (child.gameObject.activeSelf) { hasCurrencies = true; break; }
            }
            // The indicator shows only when neither the rewards grid nor the currency parent has
            // an active child and no retry is showing. For example, a non-campaign loss with no
            // items shows it.
            noRewardsIndicator.SetActive(!hasRewards && !hasCurrencies && !showingRetry);

            // reposition and animate parent grids
            rewardsMainGrid.repositionNow = true;
            // The container animates first, then each panel that is active on its own. Inactive
            // panels are skipped so they never animate in.
            rewardsContainerPresentable.PresentView(animated, null);


            // hide or show individual reward grids
            // only animate active reward views
            if (credRewardPresentable.gameObject.activeSelf)
            {
                credRewardPresentable.PresentView(animated, null);
            }

            if (hardRewardPresentable.gameObject.activeSelf)
            {
                hardRewardPresentable.PresentView(animated, null);
            }

            if(softRewardPresentable.gameObject.activeSelf)
            {
                softRewardPresentable.PresentView(animated, null);
            }

            if (leaderboardRankPresentable.gameObject.activeSelf)
            {
                leaderboardRankPresentable.PresentView(animated, null);
            }

            if (leaderboardPointsPresentable.gameObject.activeSelf)
            {
                leaderboardPointsPresentable.PresentView(animated, null);
            }

            if(gachaRewardPresentable.gameObject.activeSelf)
            {
                gachaRewardPresentable.PresentView(animated, null);
            }

            if (gachaFullPresentable.gameObject.activeSelf)
            {
                gachaFullPresentable.PresentView(animated, null);
            }

            // Particles start after all panels have been told to present.
            PlayParticleEffects();
        }

        public void PlayParticleEffects()
        {
            if (viewingPlayerWon)
            {
                winParticleParent.SetActive(true);
            }
            else
            {
                lossParticleParent.SetActive(true);
            }
        }

        /// <summary>
        /// Points get a plus sign, so 12 shows as "+12". A rank of zero or below shows "?", so 0
        /// shows "?" and 3 shows "3".
        /// </summary>
        public void SetLeaderboardPoints (int points, int rank)
        {
            // user points earned from match
            leaderboardPointsValueLabel.localizedText = string.Format("+{0}", points);
            
            // user rank
            leaderboardRankValueLabel.SetLabel(rank <= 0 ? "?" : rank.ToString());
        }

        /// <summary>
        /// Uses the same rank rule as SetLeaderboardPoints but leaves the points label alone.
        /// </summary>
        public void SetLeaderboardRank(int rank)
        {
            leaderboardRankValueLabel.SetLabel(rank <= 0 ? "?" : rank.ToString());
        }

        /// <summary>
        /// The viewing player's score goes on the left and the opponent's on the right. The reason
        /// text is chosen by viewingPlayerWon, so that must be set first. A reason outside the
        /// switch, such as COUNT, leaves the label unchanged.
        /// </summary>
        public void SetResults(int viewingPlayerPoints, int apponentPoints, GameOverReason gameOverReason, bool isSync)
        {
            leftPlayer.scoreLabel.SetLabel(viewingPlayerPoints.ToString());
            rightPlayer.scoreLabel.SetLabel(apponentPoints.ToString());

            switch (gameOverReason)
            {
                case GameOverReason.OPPONENT_BASE_DESTROYED:
                case GameOverReason.LOCAL_PLAYER_BASE_DESTROYED:
                case GameOverReason.SYNC:
                {
                    matchEndReasonLabel.SetLabel(viewingPlayerWon ? "RESULTS_YOU_DESTROYED_HQ" : "RESULTS_OPPONENT_DESTROYED_HQ");
                    break;
                }
                case GameOverReason.SCORE_BASED_SKIRMISH:
                case GameOverReason.LOCAL_PLAYER_AHEAD_ON_SKIRMISH_BASES:
                case GameOverReason.OPPONENT_AHEAD_ON_SKIRMISH_BASES:
                {
                    matchEndReasonLabel.SetLabel(viewingPlayerWon ? "RESULTS_SKIRMISH_WIN" : "RESULTS_SKIRMISH_LOSE");
                    break;
                }
                case GameOverReason.OUT_OF_TIME_DRAW:
                {
                    matchEndReasonLabel.SetLabel(viewingPlayerWon ? "RESULTS_SURRENDER_WIN" : "RESULTS_SURRENDER_LOSE");
                    break;
                }
            }
        }

        /// <summary>
        /// Zero hides the cred panel and any other value shows it. Only positive values get a plus
        /// sign: 5 shows "+5", while -3 stays "-3".
        /// </summary>
        public void SetCredReward(long credRewardAmount)
        {
            credRewardPresentable.gameObject.SetActive(!(credRewardAmount == 0));
            var amountString = credRewardAmount.ToString();
            if(credRewardAmount > 0)
            {
                amountString = amountString.Insert(0, "+");
            }
            credRewardAmountLabel.localizedText = amountString;
            rewardsGrid.repositionNow = true;
        }

        /// <summary>
        /// The panel is shown only for a positive amount, but the label is always written; 0 gives
        /// "+0" on a hidden panel.
        /// </summary>
        public void SetHardReward(long rewardAmount)
        {
            hardRewardPresentable.gameObject.SetActive(rewardAmount > 0);
            hardRewardAmountLabel.SetLabel("+" + rewardAmount.ToString());
        }

        /// <summary>
        /// Boost text follows after a space, so 100 with a boost of 20 shows "+100 +20". The boost
        /// panel's visibility is set with animation.
        /// </summary>
        public void SetSoftReward(long rewardAmount, long boostRewardAmount)
        {
            softRewardPresentable.gameObject.SetActive(rewardAmount > 0);
            softRewardBoostPresentable.SetVisible(boostRewardAmount > 0, true);

            var amountString = "+" + rewardAmount.ToString();

            if (boostRewardAmount > 0)
            {
                amountString = amountString + " " + "+" + boostRewardAmount.ToString();
            }

            softRewardAmountLabel.SetLabel(amountString);
        }

        /// <summary>
        /// The back button starts disabled. If the viewing player lost a PVE match on a campaign
        /// mission, the retry group replaces the no-rewards indicator and the back collider stays
        /// off. In every other case the collider and the button are both enabled.
        /// </summary>
        public void SetButtons(MatchModel match, MissionVO mission)
        {
            MatchType matchType = match.type;
           
            backButton.button.SetButtonEnabled(false);
            var backButtonCollider = backButton.GetComponent<BoxCollider>();

            if (matchType == MatchType.PVE && !viewingPlayerWon && mission.tag_ids.Contains(MissionVO.TAG_ID_MATCH_CAMPAIGN))
            {
                rematchButtonGroup.SetActive(true);
                noRewardsIndicator.SetActive(false);
                showingRetry = true;

                backButtonCollider.enabled = false;
            }
            else
            {
                backButtonCollider.enabled = true;
                backButton.button.SetButtonEnabled(true);
            }
        }
    }

    /// <summary>
    /// Small view whose CountUpAmount writes the amount to its label in one step.
    /// </summary>
    public class RewardCurrencyView : View { 
        public UILabel amountLabel;

        public void CountUpAmount(int amount, float time)
        {
            amountLabel.text = amount.ToString();
        }
    }
}

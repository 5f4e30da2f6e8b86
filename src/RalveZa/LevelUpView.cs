/*
 * Holds the inspector references and timing values the level-up mediator drives.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.injector.api;
using System.Collections.Generic;

namespace RalveZa
{
	public class LevelUpView : View
	{
		public BasePresentableView presentable;
		public BasicButtonView okButton;
		
		[Header("Level Device")]
		public LocalizedLabel levelLabel;
		/// <summary>
		/// Receives the same text as levelLabel.
		/// </summary>
		public LocalizedLabel levelLabelShadow;

        public BasePresentableView levelUpTextPresentable;

        [Inject]
		public IInjectionBinder injectionBinder { get; set; }

        [Header("Rewards")]
		public RewardWindowView rewardWindow;

        public ParticleSystem rewardParticles;

        /// <summary>
        /// Seconds the reward particles play before the upgrades start to reveal.
        /// </summary>
        [Header("Upgrades")]
        public float delayUntilUpgradesShowUp = 0.3f;

        public List<BasePresentableView> upgradePresentables;

        /// <summary>
        /// The mediator fills these only when there are exactly three.
        /// </summary>
        public List<ValueIncreaseCounterView> upgradeCounters;

        /// <summary>
        /// Seconds between successive upgrade reveals and between counter starts.
        /// </summary>
        public float delayBetweenUpgradeReveals = 0.1f;
        /// <summary>
        /// Seconds the primary music stays faded after presenting.
        /// </summary>
        public float musicFadeoutDuration = 3.0f;
        
        public void SetNewLevel(long level)
		{
			levelLabel.SetLabel(level.ToString());
			levelLabelShadow.SetLabel(level.ToString());
		}
	}
}

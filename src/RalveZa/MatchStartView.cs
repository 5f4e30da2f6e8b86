/*
 * Holds the match-start scene's two senso models, animators, name labels and the timing values the
 * mediator waits on.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa {
	public class MatchStartView : View {
		public UnitModelScalerView localSenso;
		public UnitModelScalerView opponentSenso;

		public Animator swordShieldAnimator;
		public Animator mainAnimator;

		public LocalizedLabel localName;
		public LocalizedLabel opponentName;

        // Animation timing persets, adjusted to animation defaults
        public float durationUntilAttackAnimations = 1.0f;
		/// <summary>
		/// Durations are in seconds from the start of the sequence and must not decrease.
		/// </summary>
		public float durationUntilOutro = 3.0f;
		public float totalDuration = 4.0f;
	}
}

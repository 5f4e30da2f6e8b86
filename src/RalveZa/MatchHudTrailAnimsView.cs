using System;
using RalveZa;
using UnityEngine;

namespace RalveZa
{
	/// <summary>
	/// Spawns the flying funds and power-point items on the HUD root and plays a trail from the
	/// source to the player's counter, dispatching the update signal only when the trail lands.
	/// </summary>
	public class MatchHudTrailAnimsView : strange.extensions.mediation.impl.View
	{
		[Inject]
		public ITravelTrailsService trailsService { get; set; }

		[Inject]
		public IAudioService audioService { get; set; }

		[Inject]
		public HudUpdatePlayerScoreSignal updatePlayerScoreSignal { get; set; }

		[Inject]
		public HudUpdatePlayerFundsSignal updatePlayerFundsSignal { get; set; }

		[Inject]
		public IGameObjectService<PlayerStateModel> playerGameObjectService { get; set; }

		[Inject]
		public IMatchHudService matchHudService { get; set; }

		private const int LootStartAudioId = 181536419;
		private const int LootEndAudioId = 1913022300;
		private const int PointsStartAudioId = 283651102;
		private const int PointsEndAudioId = 214806423;

		public FlyingNumberItem fundsItemPrefab;
		public FlyingNumberItem pointsItemPrefab;
		public GameObject chargeItemPrefab;

		/// <summary>
		/// Static, so the audio lookups are shared by every instance and done at most once per run,
		/// the first time an anim plays.
		/// </summary>
		private static AudioInfoVO audioInfoLootStart = null;
		private static AudioInfoVO audioInfoLootEnd = null;
		private static AudioInfoVO audioInfoPointsStart = null;
		private static AudioInfoVO audioInfoPointsEnd = null;

		public int minPowerSwarmReward = 30;
		public int maxPowerSwarmReward = 200;
		public int minPowerSwarmCount = 5;
		public int maxPowerSwarmCount = 20;
		public float swarmCountExponent = 1f;

		/// <summary>
		/// Creates a anim for collecting funds and lets others know once the anim is done throught the updatePlayerFundsSignal.
		/// </summary>
		/// <param name="sourcePosition">The position where the funds anim starts.</param>
		/// <param name="targetPlayer">The player that the funds are going to e.g. the local player.</param>
		/// <param name="value">The amount shown on the flying item.</param>
		/// <param name="initialFunds">The funds the player had before the collection.</param>
		/// <param name="finalFunds">The funds the player has after the collection.</param>
		public void FundsCollectedAnim(Vector3 sourcePosition, PlayerStateModel targetPlayer, int value, int initialFunds, int finalFunds)
		{
			// The item is parented to the HUD UI root, so sourcePosition is taken as a local
			// position under that root.
			var fundsItemGO = NGUITools.AddChild(matchHudService.hudUIRoot.gameObject, fundsItemPrefab.gameObject);
			fundsItemGO.transform.localPosition = sourcePosition;
			var fundsItem = fundsItemGO.GetComponent<FlyingNumberItem>();
			fundsItem.amountLabel.localizedText = value.ToString();
			GameObject playerHudGO = playerGameObjectService.GetGameObject(targetPlayer, false);
			PlayerView playerView = playerHudGO.GetComponent<PlayerView>();
			HudPlayerFundsContainerView fundsContainer = playerView.hudPlayerView.fundsContainer;
			// Targets the funds bar's screen parent widget when one is set, otherwise the
			// container itself.
			GameObject fundsBarGO = fundsContainer.screenParentWidget == null ? fundsContainer.gameObject : fundsContainer.screenParentWidget.gameObject;

			if (audioInfoLootStart == null)
			{
				audioInfoLootStart = audioService.GetAudioInfo(LootStartAudioId);
			}

			if (audioInfoLootEnd == null)
			{
				audioInfoLootEnd = audioService.GetAudioInfo(LootEndAudioId);
			}

			trailsService.PlayTrail(fundsItemGO, fundsBarGO, TrailType.Funds,
				() =>
				{
					// Funds counters change only when the trail lands; the signal carries both
					// totals so listeners can animate the change.
					updatePlayerFundsSignal.Dispatch(targetPlayer, initialFunds, finalFunds);
				},
				null, false,
				null, null,
				audioInfoLootStart,
				audioInfoLootEnd
			);
		}

		/// <summary>
		/// Creates a anim for adding points from the unit kill, after is done, it will update the view
		/// and let others know once the anim is done throught the updatePlayerScoreSignal.
		/// </summary>
		/// <param name="sourcePosition">The world position of the death animation of a unit.</param>
		/// <param name="killedUnit">The unit that was killed.</param>
		/// <param name="targetPlayer">The player that the score are going to e.g. the local player.</param>
		/// <param name="initialScore">The score the player had before the kill.</param>
		/// <param name="finalScore">The score the player has after the kill.</param>
		public void UnitKilledAddPointsAnim(Vector3 sourcePosition, UnitModel killedUnit, PlayerStateModel targetPlayer, int initialScore, int finalScore, Color pointColor)
		{
			HudPowerBarView mainPowerBarView = matchHudService.hudView.powerBarsContainerView.GetPlayerPowerBarView(targetPlayer);

			if (mainPowerBarView.isVisible)
			{
				// One trail is spawned per point, e.g. going from 3 to 7 gives four trails. A
				// negative difference still gives Abs(difference) trails, each starting from the
				// pip at initialScore.
				int totalPointsToAdd = finalScore - initialScore;
				int pipsToAnimate = Math.Abs(totalPointsToAdd);

				for (int i = 0; i < pipsToAnimate; i++)
				{
					// The clamp keeps the pip index inside the bar, so any score past the last pip
					// lands on the last pip instead of going out of range.
					int currentScore = Mathf.Clamp(initialScore + i, 0, mainPowerBarView.pips.Count - 1);
					GameObject endPipGO = mainPowerBarView.pips[currentScore].gameObject;

					GameObject pointsItemGO = NGUITools.AddChild(matchHudService.hudUIRoot.gameObject, chargeItemPrefab.gameObject);
					pointsItemGO.transform.localPosition = sourcePosition;

					if (audioInfoPointsStart == null)
					{
						audioInfoPointsStart = audioService.GetAudioInfo(PointsStartAudioId);
					}

					if (audioInfoPointsEnd == null)
					{
						audioInfoPointsEnd = audioService.GetAudioInfo(PointsEndAudioId);
					}

					trailsService.PlayTrail(pointsItemGO, endPipGO, TrailType.Points,
						() =>
						{
							// Every trail dispatches the same initial and final score, so
							// listeners get the signal once per pip and need to handle repeats.
							pointsItemGO.SetActive(false);
							updatePlayerScoreSignal.Dispatch(targetPlayer, initialScore, finalScore);
						},
						() =>
						{
							// The second callback destroys the item; the first only hides it, so
							// the GameObject is kept until this runs.
							GameObject.Destroy(pointsItemGO);
						}, false,
						null, null,
						audioInfoPointsStart,
						audioInfoPointsEnd
					);
				}
			}
			else
			{
				// When the power bar is hidden there is no pip to fly to, so the score is sent at
				// once with no animation or sound.
				updatePlayerScoreSignal.Dispatch(targetPlayer, initialScore, finalScore);
			}
		}
	}
}

/*
 * Routes match signals to the two bars of the power bar container. Score updates and depletions
 * pass through UpdatePlayerScore, which animates the owner's bar and may dispatch the laser damage
 * for the local player. Damage-exchange and super-power point predictions open diff previews on
 * bars. Hide and cancel signals close those previews, and the start of a new turn redraws both
 * bars without animation. Activating an orbital laser updates the multiplier and plays the audio
 * for the reached level.
 */
using System.Collections;

namespace RalveZa
{
	public class HudPowerBarsContainerMediator : ListenerMediator
	{
		[Inject]
		public HudPowerBarsContainerView view { get; set; }

		[Inject] 
		public HudShowLaserButtonSignal hudShowLaserButtonSignal { get; set; }

		[Inject] 
		public HudHideLaserButtonSignal hudHideLaserButtonSignal { get; set; }
		
		[Inject]
		public HudUpdatePlayerScoreSignal hudUpdatePlayerScoreSignal { get; set; }

		[Inject]
		public HudDepletePowerBarSignal hudDepletePowerBarSignal { get; set; }

		[Inject]
		public ShowUnitDamageExchangeSignal showUnitDamageExchangeSignal { get; set; }

		[Inject]
		public HideUnitDamageExchangeSignal hideUnitDamageExchangeSignal { get; set; }

		[Inject]
		public SuperPowerActivatedInfoSignal superPowerActivatedInfoSignal { get; set; }

		[Inject]
		public StartNewTurnSequenceCompleteSignal startNewTurnSequenceCompleteSignal { get; set; }

		[Inject]
		public IProductCatalogDataProvider productCatalog { get; set; }

		[Inject]
		public ISuperPowersService superPowersService { get; set; }

		[Inject]
		public ICurrentMatchService currentMatchService { get; set; }

		[Inject]
		public IBundledTexturesLibrary bundledTextureLibrary { get; set; }

		[Inject]
		public BrickShowLaserDamageSignal brickShowLaserDamage { get; set; }

		[Inject]
		public OnDamagePredictionCustomExtensionPoint onDamagePredictionCustomExtensionPoint { get; set; }

		[Inject]
		public SuperPowerDeactivateIndicatorSignal superPowerDeactivateIndicatorSignal { get; set; }

		[Inject]
		public IMatchPlayers matchPlayers { get; set; }

		protected override void OnConfigReady()
		{
			base.OnConfigReady();

			// The coroutine only waits until the local player exists and then ends.
			StartCoroutine(SetUsedPowersWhenPossible());
		}

		private IEnumerator SetUsedPowersWhenPossible()
		{
			while (matchPlayers.localPlayer == null)
			{
				yield return null;
			}
		}

		protected override void RegisterListeners()
		{
			base.RegisterListeners();

			RegisterListener<PlayerStateModel, int, int>(hudUpdatePlayerScoreSignal, OnPlayerScoreUpdated);
			RegisterListener<PlayerStateModel, int>(hudDepletePowerBarSignal, OnPlayerScoreZeroed);
			RegisterListener<SetDamageExchangeSignalParams>(showUnitDamageExchangeSignal, OnShowDamageExchange);
			RegisterListener(hideUnitDamageExchangeSignal, OnHideDamageExchange);
			RegisterListener<string, int>(superPowerActivatedInfoSignal, OnSuperPowerActivated);
			RegisterListener<int>(onDamagePredictionCustomExtensionPoint, OnSuperPowerPointsPrediction);
			RegisterListener(superPowerDeactivateIndicatorSignal, OnSuperPowerCancel);
			RegisterListener(startNewTurnSequenceCompleteSignal, OnNewTurnStarted);
		}

		private void OnPlayerScoreZeroed(PlayerStateModel playerStateModel, int initialScore)
		{
			UpdatePlayerScore(playerStateModel, initialScore, 0);
		}

		private void OnPlayerScoreUpdated(PlayerStateModel playerStateModel, int initialScore, int newScore)
		{
			// The bar target comes from the model's current objectivesBonusPoints, not from the
			// newScore argument.
			UpdatePlayerScore(playerStateModel, initialScore, playerStateModel.objectivesBonusPoints);
		}

		void UpdatePlayerScore(PlayerStateModel playerStateModel, int initialScore, int newScore)
		{
			// With powers mode off, bars are not updated and no laser damage is shown.
			if (!view.isPowersModeActive)
			{
				return;
			}

			HudPowerBarView pBar = view.GetPlayerPowerBarView(playerStateModel);
			pBar.UpdateValues(initialScore, newScore);

			// Uses the model's points even on the depletion path, where the bar itself is driven
			// to 0.
			ShowLaserDamage(playerStateModel, playerStateModel.objectivesBonusPoints);
		}

		void ShowLaserDamage(PlayerStateModel player, int points)
		{
			// Below 100 points no HQ or laser lookup happens.
			if (points < 100) return;

			BuildingModel hqPiece = player.buildings.Find(building => building.id == "hq");
			if (hqPiece == null)
			{
				return;
			}

			SuperPowerLaserComponentModel laserComp = hqPiece.associatedUnitBuilding.GetComponent<SuperPowerLaserComponentModel>();
			if (laserComp == null)
			{
				Logger.Error("No laser comp found!");
				return;
			}

			LaserDamageThreshold threshold = laserComp.GetThresholdByObjectivePoints(points);
			// Only the local player's threshold is dispatched; a null threshold means no level
			// matched these points.
			if (threshold != null && player.id == matchPlayers.localPlayer.id)
			{
				brickShowLaserDamage.Dispatch(threshold.damage);
			}
		}

		private void OnNewTurnStarted()
		{
			PlayerStateModel m = this.view.player1Bar.associatedPlayer;
			// Equal initial and new values applied without animation redraw the bar from the
			// model's current points.
			this.view.player1Bar.UpdateValues(m.objectivesBonusPoints, m.objectivesBonusPoints, false);

			PlayerStateModel m2 = this.view.player2Bar.associatedPlayer;
			this.view.player2Bar.UpdateValues(m2.objectivesBonusPoints, m2.objectivesBonusPoints, false);
		}

		private void OnShowDamageExchange(SetDamageExchangeSignalParams damageParams)
		{
			if (!view.isPowersModeActive)
			{
				return;
			}

			//attacker
			PlayerStateModel toModify = matchPlayers.GetOpponent(damageParams.attackerUnit.owner);

			HudPowerBarView bar = view.GetPlayerPowerBarView(toModify);

			bool attackerLost = damageParams.newAttackerHp <= 0;
			bar.SetDiffPreviewVisible(attackerLost, damageParams.attackerObjectPoints);

			//defender
			toModify = matchPlayers.GetOpponent(damageParams.defenderUnit.owner);

			// The defender owner's opponent previews targetObjectPoints when they are positive;
			// otherwise its preview is closed.
			bar = view.GetPlayerPowerBarView(toModify);
			bar.SetDiffPreviewVisible(damageParams.targetObjectPoints > 0, damageParams.targetObjectPoints);
		}

		private void OnSuperPowerPointsPrediction(int points)
		{
			HudPowerBarView bar = view.GetPlayerPowerBarView(currentMatchService.currentMatch.state.currentPlayerState);
			// Clearing first resets pips left marked by a longer earlier preview, because a
			// preview only touches pips up to score plus diff.
			bar.SetDiffPreviewVisible(false);
			bar.SetDiffPreviewVisible(points > 0, points);
		}

		private void OnSuperPowerCancel()
		{
			HudPowerBarView bar = view.GetPlayerPowerBarView(currentMatchService.currentMatch.state.currentPlayerState);
			bar.SetDiffPreviewVisible(false);
		}

		private void OnHideDamageExchange()
		{
			if (!view.isPowersModeActive)
			{
				return;
			}

			// SetVisible does nothing for a bar with no capacity or with an inactive parent.
			view.player1Bar.SetVisible(true);
			view.player1Bar.SetDiffPreviewVisible(false);

			view.player2Bar.SetVisible(true);
			view.player2Bar.SetDiffPreviewVisible(false);
		}

		private void OnSuperPowerActivated(string id, int initialPoints)
		{
			SuperPowerComponentVO superPowerInfo = superPowersService.GetSuperPowerComponentInfo(id);
			if (superPowerInfo != null)
			{
				// Matched by substring; the returned threshold's cost picks the audio key.
				if (id.Contains("orbital_laser"))
				{
					LaserDamageThreshold highlightLevel = view.multiplierView.SetMultiplierState(currentMatchService.currentMatch.state.playerStates.currentPlayerState, initialPoints, 0);
					view.PlayAudioAtPower(highlightLevel.costPoints);
				}
				else
				{
					// Any other super power hides the multiplier.
					view.multiplierView.SetActive(false);
				}
			}
		}
	}
}

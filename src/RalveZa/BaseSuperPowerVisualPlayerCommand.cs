/*
 * Common base for super power visuals. PlayCommandVisuals announces the activation and updates the
 * player's funds or score HUD. It then runs the subclass's PlayerSuperPowerVisuals and waits for
 * it to finish. Subclasses override IsKillingOpponent to suppress the announcement.
 */
using System.Collections;
using UnityEngine;

namespace RalveZa
{
	public abstract class BaseSuperPowerVisualPlayerCommand<TResult, TSuperPowerComponent> : VisualPlayerCommand
		where TResult : BaseSuperPowerCommandResult
		where TSuperPowerComponent : BaseSuperPowerComponentModel
	{
		[Inject]
		public HudUpdatePlayerScoreSignal updatePlayerScoreSignal { get; set; }

		[Inject]
		public SuperPowerActivatedInfoSignal superPowerActivatedInfoSignal { get; set; }

		[Inject]
		public HudUpdatePlayerFundsSignal updatePlayerFundsSignal { get; set; }

		public override IEnumerator PlayCommandVisuals(IPlayerCommandResult result, PlayerCommandExecutionMode visualMode)
		{
			var commandResult = (TResult)result;

			bool isKillingOpponent = IsKillingOpponent(result);
			if (!isKillingOpponent)
			{
				// The HQ laser reports the points it spent, not the player's starting points.
				if (result is SuperPowerHqLaserCommandResult)
				{
					var resultHqLaser = (result as SuperPowerHqLaserCommandResult);
					superPowerActivatedInfoSignal.Dispatch(commandResult.baseSuperPowerComponent.id, resultHqLaser.pointsUsedForLaser);
				}
				else
				{
					superPowerActivatedInfoSignal.Dispatch(commandResult.baseSuperPowerComponent.id, commandResult.initialPoints);
				}
			}
			// A zero-cost power leaves the HUD untouched. GameProperties.superpowerUseFunds picks
			// whether the change shows as funds or as score.
			if (commandResult.baseSuperPowerComponent.costPoints != 0)
			{
				if (GameProperties.superpowerUseFunds)
				{
					updatePlayerFundsSignal.Dispatch(commandResult.player, commandResult.initialPoints, commandResult.newPoints);
				}
				else
				{
					updatePlayerScoreSignal.Dispatch(commandResult.player, commandResult.initialPoints, commandResult.newPoints);
				}
			}

			yield return StartCoroutine(PlayerSuperPowerVisuals(commandResult, visualMode));
		}

		protected abstract IEnumerator PlayerSuperPowerVisuals(TResult result, PlayerCommandExecutionMode visualMode);

		/// <summary>
		/// Defaults to false, so the activation info is dispatched unless a subclass reports that
		/// the power kills the opponent.
		/// </summary>
		public virtual bool IsKillingOpponent(IPlayerCommandResult result)
		{
			return false;
		}
	}
}

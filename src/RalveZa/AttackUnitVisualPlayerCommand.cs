/*
 * Plays the visuals for a unit attack. It finds the attacking unit's view and passes the whole
 * result to that view's attack visual component. It then marks the attacker inactive if it is
 * exhausted, and plays the attacker's destruction if any per-attack self effect killed it.
 */
using System.Collections;

namespace RalveZa
{
	public class AttackUnitVisualPlayerCommand : MoveOrActUnitVisualCommand
	{
		[Inject]
		public IGameObjectService<UnitModel> unitViewService { get; set; }

		[Inject]
		public IDestroyUnitVisualHelperService destroyUnitHelperService { get; set; }

		[Inject]
		public SetUnitToInactiveSignal setUnitToInactiveSignal { get; set; }

		public override IEnumerator PlayCommandVisuals(IPlayerCommandResult commandResult, PlayerCommandExecutionMode visualMode)
		{
			var result = (AttackUnitCommandResult)commandResult;
			var unitGo = unitViewService.GetGameObject(result.unit, false);
			var unitView = unitGo.GetComponent<UnitView>();

			var component = unitView.GetVisualComponent<AttackComponentVisual>();
			yield return component.PlayCommandVisuals(result, visualMode, this);

			// Only the first per-attack entry decides exhaustion. An empty list skips both this
			// check and the loop below.
			if (result.attackUnitCommandPerAttackResult.Count > 0 && result.attackUnitCommandPerAttackResult[0].attackerUnit.isExhausted()) {
				setUnitToInactiveSignal.Dispatch(result.attackUnitCommandPerAttackResult[0].attackerUnit);
			}

			foreach (AttackUnitCommandPerAttackResult perAttackResult in result.attackUnitCommandPerAttackResult)
			{
				if (perAttackResult.selfEffectResult != null && perAttackResult.selfEffectResult.died)
				{
					var attackerUnitView = unitGo.GetComponent<UnitView>();
					destroyUnitHelperService.PlayWithoutAnim(perAttackResult.affectedTargets[0].attackerDestroyed);
					yield return StartCoroutine(attackerUnitView.PlayDestroyedAnimCoroutine(false, 0f));
					// Stops after the first self-kill, so the destruction plays at most once per
					// attack.
					break;
				}
			}
		}
	}
}

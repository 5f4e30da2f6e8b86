/*
 * Fills an attack command from two unit parameters. The combat calculations choose the attacker's
 * best attack against the target, and the command is aimed at the target unit and its tile.
 */
using RalveZa.TriggerSystem.Bridge;
using System.Collections.Generic;

namespace RalveZa.TriggerSystem.Impl.Actions
{
	[ TriggerActionAttribute ( "ExecuteAttackUnitPlayerCommand", "Attack unit", "Unit", "Attack a unit.", "    Attack ({1}) with ({0})." ) ]
	public class ExecuteAttackUnitPlayerCommandTriggerAction : ExecutePlayerCommandTriggerAction <AttackUnitPlayerCommand>
	{
		public ExecuteAttackUnitPlayerCommandTriggerAction() :
			base() { }
		
		[ Inject ] public ICombatCalculations combatCalculations { get; set; }
		
		[ TriggerParam ( 0, "Attacking unit" ) ] private UnitModel attackingUnit { get { return GetParamValue <UnitModel> ( 0 ); } }
		
		[ TriggerParam ( 1, "Target unit" ) ] private UnitModel targetUnit { get { return GetParamValue <UnitModel> ( 1 ); } }
		
		protected override bool Init ( AttackUnitPlayerCommand playerCommand )
		{
			var bestAttack = combatCalculations.GetBestAttack(attackingUnit, targetUnit, true);
			// Only the attacker's uid is set here, with a null path.
			playerCommand.InitMovement(attackingUnit.uid,null);
			// The target list holds just the single target uid, followed by its tile uid and the
			// chosen attack id.
			playerCommand.Init(new List<int>{targetUnit.uid}, targetUnit.currentTile.uid, bestAttack.id);
			return true;
		}


	}
}

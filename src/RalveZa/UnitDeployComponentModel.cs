using System.Collections.Generic;

namespace RalveZa
{
	/// <summary>
	/// How a unit deploys: how far from where it stands it may be placed, and what it may do in the
	/// deploying turn.
	/// </summary>
	public class UnitDeployComponentModel : ComponentModel
	{
		public int deployRange;
		public bool canAttackOnDeploy;
		public bool canLoadOnDeploy;
		public bool deployOnEnemy;

		public UnitDeployComponentModel(UnitDeployComponentVO vo) : base(vo)
		{
			deployRange = vo.deploy_range;
			canAttackOnDeploy = vo.can_attack_on_deploy;
			canLoadOnDeploy = vo.can_load_on_deploy;
			deployOnEnemy = vo.deploy_on_enemy;
		}

		/// <summary>
		/// A direct path from the unit's tile to the goal, or null when the goal is further than the
		/// deploy range, is taken by another unit, cannot be entered by the unit's movement type or
		/// cannot be stopped on.
		/// </summary>
		public SwfPath DeployOn(MatchModel match, TileModel goal)
		{
			TileModel start = associatedUnit.currentTile;
			if (start == null || goal == null || start.Distance(goal) > deployRange)
			{
				return null;
			}

			if ((goal.unit != null && goal.unit != associatedUnit) || !associatedUnit.CanEndMovementOnTile(goal))
			{
				return null;
			}

			if (goal.fastMoveCostLookup[associatedUnit.movementTypeHash].movementCost == -1)
			{
				return null;
			}

			return new SwfPath(new TileModelCollection(new List<TileModel> { start, goal }), goal, associatedUnit);
		}
	}
}

/*
 * Attack command that stores its target units, target tile and attack component id, then hands
 * itself to the selected unit's attack component. That component produces either the real result
 * through Execute or a preview through PreView, and both paths store what it returns in result.
 */
using System.Collections.Generic;

namespace RalveZa
{
	using UnityEngine;

	public class AttackUnitPlayerCommand : BaseMoveOrActUnitPlayerCommand
	{
		public List<int> targetUnitUids { get; protected set; }
		public int targetTileUid { get; private set; }
		public string attackComponentId { get; protected set; }

		public MatchModel match;
		public IPlayerCommandResult result;
		public bool isPreview;

		public AttackUnitPlayerCommand()
		{
		}

		/// <summary>
		/// Call Init and the base InitMovement before Execute or PreView; Init returns this so
		/// calls can be chained.
		/// </summary>
		public AttackUnitPlayerCommand Init(List<int> targets, int targetTile, string attackCompId)
		{
			targetUnitUids = targets;
			targetTileUid = targetTile;
			attackComponentId = attackCompId;
			return this;
		}

		public override IPlayerCommandResult Execute(MatchModel match)
		{
			this.match = match;
			// selectedUnitUid is set only by InitMovement on the base class, so the unit lookup
			// depends on that call having run.
			UnitModel unit = unitModelFactory.GetModel(selectedUnitUid);
			AttackComponentModel attackComponent = unit.GetAttackComponentById(attackComponentId);
			return result = attackComponent.Execute(match, this);
		}

		public IPlayerCommandResult PreView(MatchModel match)
		{
			UnitModel unit = unitModelFactory.GetModel(selectedUnitUid);
			AttackComponentModel attackComponent = unit.GetAttackComponentById(attackComponentId);
			return result = attackComponent.PreView(match, this);
		}
	}
}

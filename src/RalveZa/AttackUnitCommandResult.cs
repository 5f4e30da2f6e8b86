/*
 * Plain data holders for an attack's outcome: the command result keeps a list of per-attack
 * results alongside attack and move component results, and each per-attack result records the
 * attacker, its tile, the attack component, the target and affected tiles, and the targets.
 */
using System.Collections.Generic;

namespace RalveZa
{
	public class AttackUnitCommandResult : MoveOrActCommandResult
	{
		public List<AttackUnitCommandPerAttackResult> attackUnitCommandPerAttackResult = new List<AttackUnitCommandPerAttackResult>();
		public List<ComponentResult> attackComponentResults = new List<ComponentResult>();
		public List<ComponentResult> moveComponentResults = new List<ComponentResult>();
	}

	/// <summary>
	/// Damage the attacker takes itself, with its health afterwards and whether it died.
	/// </summary>
	public class SelfEffectResult
	{
		public int damage;
		public int hpAfter;
		public bool died;
	}

	public class AttackUnitCommandPerAttackResult
	{
		public UnitModel attackerUnit;
		public TileModel attackerTile;
		public AttackComponentModel attackComponentUsed;
		public SelfEffectResult selfEffectResult;
		public bool isAoeAttack;
		public TileModel targetTile;
		public List<TileModel> affectedTiles;
		public List<AffectedTarget> affectedTargets = new List<AffectedTarget>();
		public List<UnitModel> unitsCelebratingOnKill = new List<UnitModel>(); 
	}
}

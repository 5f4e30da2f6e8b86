/*
 * Gives a unit extra damage against certain unit types. While attack damage is computed, a hit on
 * a target whose unit type contains the configured type gets the combat factor added, doubled when
 * the attacker is charging. The defence hook leaves the result unchanged.
 */
using System.Linq;
using UnityEngine;
using RalveZa;

namespace RalveZa
{
    public class HunterComponentModel : ComponentModel, ICombatComponentModel
    {
        public string affectedUnitType;
        public float combatFactor;

        public HunterComponentModel(HunterComponentVO vo) : base(vo) {
            affectedUnitType = vo.unit_type;
            combatFactor = vo.combat_factor;
            this.icon_id = vo.icon_id;
        }

        /// <summary>
        /// Compares for exact equality, whereas the damage bonus calls Contains on the target's
        /// unit type.
        /// </summary>
        public bool AffectsUnitOfType(string unitType) {
            return affectedUnitType == unitType;
        }

		public virtual void CalculatePerAttackDamage(AttackDamageResult attackResult, UnitModel attackingUnit, UnitModel targetUnit, AttackComponentModel attackComponent, bool isCounterAttack, CombatCalculations combatCalculations)
		{
			var finalDamage = attackResult.calcDamage;
			// Example: calcDamage 10, combatFactor 3 and a charging attacker give 16; a miss keeps
			// 10.
			if (attackResult.attackResultType == AttackResultType.Hit)
			{
				// Bonus damage applies only to damaging attacks on matching unit types and is
				// doubled while charging.
				finalDamage += targetUnit.unitType.Contains(this.affectedUnitType) ? (attackingUnit.charging ? this.combatFactor * 2 : this.combatFactor) : 0;
			}
			attackResult.calcDamage = finalDamage;
		}

		public void CalculateDefenceResultOnPerAttack(AttackDamageResult attackResult, UnitModel attackingUnit, UnitModel targetUnit, AttackComponentModel attackComponent, bool isCounterAttack, CombatCalculations combatCalculations)
		{
		}
    }
}

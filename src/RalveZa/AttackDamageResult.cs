/*
 * Holds one hit's damage as a float while combat components adjust it, plus how the hit resolved;
 * finalDamage casts to int, which truncates toward zero, so 7.9 reports 7.
 */
using UnityEngine;

namespace RalveZa
{
    public class AttackDamageResult
    {
        public float calcDamage;
        public AttackResultType attackResultType = AttackResultType.Unknown;

        public AttackDamageResult(float damage, AttackResultType attackResultType)
        {
            this.calcDamage = damage;
            this.attackResultType = attackResultType;
        }

        public int finalDamage
        {
            get
            {
                return (int)calcDamage;
            }
            private set
            {
            }
        }            

        public override string ToString()
        {
            return string.Format("damage: " + finalDamage + " _ attackResultType: " + attackResultType);
        }
    }
}

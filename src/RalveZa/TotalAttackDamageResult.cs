/*
 * Holds the per-hit results of one attack alongside a single total damage value.
 */
using System.Collections.Generic;

namespace RalveZa
{
    public class TotalAttackDamageResult
    {
        public List<AttackDamageResult> attackResult = new List<AttackDamageResult>();

        public int totalDamage;
    }
}

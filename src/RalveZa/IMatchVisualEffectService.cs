/*
 * Plays visual effects for a list of affected targets as a coroutine.
 */
using System.Collections.Generic;

namespace RalveZa
{
    public interface IMatchVisualEffectService
    {
        System.Collections.IEnumerator PlayVisualEffects(List<BaseAffectedTarget> affectedTargets);
    }
}

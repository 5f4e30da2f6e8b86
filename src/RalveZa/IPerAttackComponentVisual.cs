/*
 * Visual hooks run per component result: two coroutines after an attack, and a final-impact
 * callback that returns a bool.
 */
using System.Collections;

namespace RalveZa
{
    public interface IPerAttackComponentVisual
    {
        IEnumerator OnPostAttackPerTarget(ComponentResult componentResult);

        IEnumerator OnPostAttackOnTarget(ComponentResult componentResult);

        bool OnFinalImpact(ComponentResult componentResult);
    }
}

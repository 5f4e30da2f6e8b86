/*
 * Shows or hides a unit's damage modifier effect object according to a DamageModifierEffectResult.
 * Most hooks apply the result directly, and DamageModifierAuraComponentVisual calls
 * UpdateDamageModifierEffect on the units its aura reaches.
 */
using System.Collections;
using UnityEngine;

namespace RalveZa
{
    public class DamageModifierHandlerComponentVisual : ComponentVisual, ICommandComponentVisual, IEffectComponentVisual
    {
        public GameObject effect;

        public override ComponentType GetComponentType()
        {
            return ComponentType.DAMAGE_MODIFIER_HANDLER;
        }
            
        public override IEnumerator OnSync(ComponentResult componentResult)
        {
            UpdateDamageModifierEffect(componentResult);
            yield break;
        }

        public IEnumerator OnPostAttack(ComponentResult componentResult)
        {
            UpdateDamageModifierEffect(componentResult);
            yield return null;
        }

        public IEnumerator OnPreEndTurn(ComponentResult componentResult)
        {
            return null;
        }

        public IEnumerator OnPostMove(ComponentResult componentResult)
        {
            UpdateDamageModifierEffect(componentResult);
            yield return null;
        }

        public IEnumerator OnPostMovePreAttack(ComponentResult componentResult)
        {
            UpdateDamageModifierEffect(componentResult);
            yield return null;
        }

        public IEnumerator OnPostNewTurn(ComponentResult componentResult)
        {
            UpdateDamageModifierEffect(componentResult);
            yield return null;
        }

        public IEnumerator OnPostCreate(ComponentResult componentResult)
        {
            UpdateDamageModifierEffect(componentResult);
            yield return null;
        }

        public IEnumerator OnPostLoad(ComponentResult componentResult)
        {
            return null;
        }

        public IEnumerator OnPostUnloadTarget(ComponentResult componentResult)
        {
            UpdateDamageModifierEffect(componentResult);
            yield return null;
        }

        public IEnumerator OnPostUnloadSource(ComponentResult componentResult)
        {
            UpdateDamageModifierEffect(componentResult);
            yield return null;
        }

        /// <summary>
        /// The effect shows only when the modifier is above 1: 1.5 shows it, while 1 or 0.8 hides
        /// it. Each time it is shown it is reparented under the unit's effects container, so Init
        /// must have set unitView first.
        /// </summary>
        public void UpdateDamageModifierEffect(ComponentResult componentResult)
        {
            var damageModifier = (DamageModifierEffectResult) componentResult;

            var hasDamageModifierEffect = damageModifier.damageModifier > 1;
            if (hasDamageModifierEffect)
            {
                effect.transform.parent = unitView.effectsContainer.transform;
                effect.SetActive(true);
            }
            else if (effect != null)
            {
                effect.SetActive(false);
            }
        }

        public override void OnPreViewMode(bool isGhostUnit)
        {
            // Ghost units hide the effect, whatever the last result was.
            if (isGhostUnit && effect != null)
            {
                effect.SetActive(false);
            }

            return;
        }
    }
}

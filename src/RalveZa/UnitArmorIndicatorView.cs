/*
 * Tracks the shield indicator's state and drives its Animator to match. ResetArmor jumps straight
 * to the end of the activate or deactivate clip (normalized time 1), with no transition. The other
 * three methods fire a trigger only when the state actually changes.
 */
using UnityEngine;

namespace RalveZa
{
    public class UnitArmorIndicatorView : MonoBehaviour
    {
        public Animator armorIndicatorAnimator;

        public enum ArmorIndicatorState
        {
            Activated,
            Deactivated,
            DamagePreview
        }

        /// <summary>
        /// Starts Deactivated, so a first ActivateArmor fires its trigger.
        /// </summary>
        private UnitArmorIndicatorView.ArmorIndicatorState indicatorState = ArmorIndicatorState.Deactivated;

        public void ResetArmor(bool enabled)
        {
            if (enabled)
            {
                armorIndicatorAnimator.Play("unit_tile_shield_activate", 0, 1);
                indicatorState = ArmorIndicatorState.Activated;
            }
            else
            {
                armorIndicatorAnimator.Play("unit_tile_shield_deactivate", 0, 1);
                indicatorState = ArmorIndicatorState.Deactivated;
            }
        }

        public void ActivateArmor()
        {
			// A repeated call does not fire the trigger again. With no animator the call returns
			// and the stored state stays unchanged.
			if (indicatorState == ArmorIndicatorState.Activated || armorIndicatorAnimator == null)
			{
				return;
			}

			armorIndicatorAnimator.SetTrigger("on_activate");
            indicatorState = ArmorIndicatorState.Activated;
        }

        public void ShowDamagePreview()
        {
            if (indicatorState == ArmorIndicatorState.DamagePreview || armorIndicatorAnimator == null)
            {
                return;
            }

            armorIndicatorAnimator.SetTrigger("on_damage_preview");
            indicatorState = ArmorIndicatorState.DamagePreview;
        }

        public void DeactivateArmor()
        {
			if (indicatorState == ArmorIndicatorState.Deactivated || armorIndicatorAnimator == null)
			{
				return;
			}

			armorIndicatorAnimator.SetTrigger("on_deactivate");
            indicatorState = ArmorIndicatorState.Deactivated;
        }
    }
}

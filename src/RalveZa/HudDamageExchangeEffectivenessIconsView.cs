/*
 * Shows attack-type icons for one side of a damage exchange and plays an effective or ineffective
 * animation. SetValues must run before PresentView, because it records whether there is anything
 * to present and whether the attack is effective. A null attack model hides the whole GameObject,
 * and a later PresentView then does nothing.
 */
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
    public class HudDamageExchangeEffectivenessIconsView : View
    {
        public BasePresentableView presentable;
        public Animator animator;

        public List<UISprite> attackIcons;

        private bool isEffective;
        private bool shouldPresent;

        public void SetValues(AttackComponentModel attackModel, UnitModel attacker, UnitModel defender, bool isEffective)
        {
            this.isEffective = false;
            
            if (attackModel == null)
            {
                shouldPresent = false;
                gameObject.SetActive(false);
                return;
            }
            else
            {
                gameObject.SetActive(true);    
            }
            
            shouldPresent = true;
            
            this.isEffective = isEffective;

            // Every sprite in attackIcons gets the same icon name, chosen by the attack type.
            string attackIcon = GUIUtils.GetUnitAttackTypeIcon(attackModel.attack_type);
            foreach (UISprite sprite in attackIcons)
            {
                sprite.spriteName = attackIcon;
            }
        }

        public void PresentView(bool animated = true, System.Action onComplete = null)
        {
            if (!shouldPresent)
            {
                return;
            }

            presentable.PresentView(animated, animWasCompleted =>
            {
                if (onComplete != null) onComplete();
            });

            // The chosen state restarts from time 0 on layer 0, and only while the animator's
            // GameObject is active in the hierarchy.
            if (animator.gameObject.activeInHierarchy)
            {
                if (isEffective)
                {
                    animator.Play("match", 0, 0f);
                }
                else
                {
                    animator.Play("ineffective", 0, 0f);
                }
            }
        }

        public void HideView(bool animated = true)
        {
            presentable.HideView(animated);
        }
    }
}

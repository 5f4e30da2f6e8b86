/*
 * Drives one pip on the power bar: which level object is visible, idle versus preview animation,
 * and a particle burst when the pip first gets a level. currentLevel only records whether the pip
 * has a non-negative level, and it is updated only when a particle system is assigned.
 */
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
    public class HudPowerBarPipView : View
    {
        public GameObject contents;

        public List<GameObject> pipLevels;

        public List<UITweener> idleTweeners;

        public List<UITweener> previewTweeners;

        public UITweener activeBlinker;

        public ParticleSystem pipActivateParticles;

        /// <summary>
        /// -1 means no level yet, so any later level of 0 or more counts as activation.
        /// </summary>
        private int currentLevel = -1;

        public void SetVisible(bool visible)
        {
            contents.SetActive(visible);
        }

        public void SetPipLevel(int level)
        {
            if (pipActivateParticles != null)
            {
                // Plays only on the change from no level to some level: -1 then 2 plays, 2 then 3
                // does not.
                if (level >= 0 && currentLevel < 0)
                {
                    pipActivateParticles.Play();
                }

                currentLevel = level;
            }

            foreach (var tweener in idleTweeners)
            {
                tweener.ResetToBeginning();
                tweener.enabled = true;
            }

            // At most one level object is active; a level outside the list, such as -1, hides them
            // all.
            for (int i = 0; i < pipLevels.Count; i++)
            {
                pipLevels[i].SetActive(level == i);
            }
        }

        public void SetPreviewState(bool preview)
        {
            // Idle tweens restart from the beginning and run only outside preview.
            foreach (var tweener in idleTweeners)
            {
                tweener.ResetToBeginning();
                tweener.enabled = !preview;
            }

            foreach (var tweener in previewTweeners)
            {
                // Leaving preview rewinds each preview tween and restores full alpha on its
                // widget, so a half-faded pip does not stay dim.
                if (!preview)
                {
                    tweener.tweenFactor = 0f;
                    var widget = tweener.gameObject.GetComponent<UIWidget>();
                    if (widget != null)
                    {
                        widget.alpha = 1f;
                    }
                }

                tweener.enabled = preview;
            }
        }
    }
}

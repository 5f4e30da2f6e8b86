using System;
using System.Collections;
using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// Loot on the board: it drops with its particles, idles, and on pickup shows the funds gained
    /// before its owner removes it.
    /// </summary>
    public class LootPickupView : MonoBehaviour
    {
        public Animator animator;
        public ParticleSystem dropParticles;
        public float startDuration = 0.5f;
        public float pickupDuration = 1.0f;

        public UnitPointsPreviewView lootValueView;
        public UnitPointsPreviewView lootPickupView;

        public IEnumerator PlayDropParticlesCoroutine()
        {
            dropParticles.Play();
            yield return new WaitForSeconds(startDuration);
        }

        public IEnumerator PlayStartAnimationCoroutine()
        {
            animator.SetTrigger("on_start");
            yield return new WaitForSeconds(startDuration);
        }

        public IEnumerator PlayIdleAnimationCoroutine()
        {
            animator.Play("idle");
            yield break;
        }

        /// <summary>
        /// The funds gained show over the loot while it plays its pickup, then onComplete runs.
        /// </summary>
        public IEnumerator PlayPickupAnimationCoroutine(string earnings, Action onComplete)
        {
            if (lootValueView != null)
            {
                lootValueView.gameObject.SetActive(false);
            }
            if (lootPickupView != null)
            {
                lootPickupView.ShowText(earnings);
            }
            animator.SetTrigger("on_pickup");
            yield return new WaitForSeconds(pickupDuration);
            if (onComplete != null)
            {
                onComplete();
            }
        }
    }
}

/*
 * Fires the "on_idle_alternate" trigger at random intervals between minMaxWait.x and minMaxWait.y
 * seconds. This happens only if the override controller maps "idle_alternate" to a different clip
 * than "idle", and only when layer 0 is in the "idle" state at that moment. Otherwise the timer
 * just restarts. If there is no such mapping, the component disables itself on enable.
 */
using UnityEngine;
using System.Linq;

namespace RalveZa
{
    [RequireComponent(typeof(Animator))]
    public class UnitRunRandomIdles : MonoBehaviour
    {
        private Animator animator;

        [MinMaxSlider(3f, 30f)]
        public Vector2 minMaxWait = new Vector2(6f, 40f);
        float nextTime;

        void OnEnable()
        {
            animator = GetComponent<Animator>();
            if (!HasAlternateIdle())
            {
                this.enabled = false;
            }
            else
            {
                SetNewTimer();
            }
        }

        bool HasAlternateIdle()
        {
            AnimatorOverrideController ao = animator.runtimeAnimatorController as AnimatorOverrideController;
            if (ao == null)
            {
                return false;
            }
            // An alternate idle exists only if the override controller has an entry whose original
            // clip is named idle_alternate.
            AnimationClipPair idle2 = ao.clips.FirstOrDefault((AnimationClipPair c) => (c.originalClip != null && c.originalClip.name == "idle_alternate"));
            if (idle2 == null)
            {
                return false;
            }

            AnimationClipPair idle = ao.clips.FirstOrDefault((AnimationClipPair c) => (c.originalClip.name == "idle"));
            // When both entries override to the same clip (both null counts as the same),
            // triggering would play nothing new, so false is returned.
            return idle.overrideClip != idle2.overrideClip;
        }

        void Update()
        {
            if (Time.time > nextTime)
            {
                if (animator.GetCurrentAnimatorStateInfo(0).IsName("idle"))
                {
                    animator.SetTrigger("on_idle_alternate");
                }
                SetNewTimer();
            }        
        }

        void SetNewTimer()
        {
            // With the default range of 6 to 40, the next check comes between 6 and 40 seconds
            // from now.
            nextTime = Time.time + Random.Range(minMaxWait.x, minMaxWait.y);        
        }
    }
}

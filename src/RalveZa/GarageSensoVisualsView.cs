/*
 * Preserves the unit animator's base-layer state across disable and enable. Each active frame
 * records the current state hash and normalized time, and OnEnable replays them. It also sets the
 * owned state on every visual part's animator. Init must run before SetOwned or Update can do
 * anything useful, because both rely on the components it stores.
 */
using UnityEngine;

namespace RalveZa
{
    public class GarageSensoVisualsView : MonoBehaviour
    {
        private Animator animator;

        /// <summary>
        /// Last recorded base-layer state and normalized time, captured while the animator was
        /// active.
        /// </summary>
        private int prevStateHash;
        private float prevAnimTime;

        private UnitPrefabSettings settings;

        public void Init(GameObject sensoGO)
        {
            animator = sensoGO.GetComponent<Animator>();
            settings = sensoGO.GetComponent<UnitPrefabSettings>();
        }

        public void SetOwned(bool owned, bool force = false)
        {
            foreach (UnitVisualPartInfo part in settings.visualSettings.visualParts)
            {
                // The is_owned flag lets part animators change state on their own.
                part.animator.SetBool("is_owned", owned);
                if (force)
                {
                    string animName = owned ? "default" : "not_owned";
                    // With force set, each part jumps to "default" or "not_owned" at time 0
                    // instead of waiting for a transition.
                    part.animator.Play(animName, 0, 0);
                }
            }
        }

        void OnEnable()
        {
            if (animator != null)
            {
                // This resumes the recorded state at the recorded time. Before Init, the animator
                // is null and nothing is replayed.
                animator.Play(prevStateHash, 0, prevAnimTime);
            }
        }

        void Update()
        {
            // Recording stops while the unit is inactive, so the saved values keep the last state
            // from before it was disabled.
            if (animator != null && animator.gameObject.activeInHierarchy)
            {
                AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
                prevStateHash = stateInfo.fullPathHash;
                prevAnimTime = stateInfo.normalizedTime;
            }
        }
    }
}

/*
 * Wraps an Animator, the assigned externalAnimator or else the one on this object, and shuts it
 * down when idle. About every 0.2 seconds Update samples layer 0: a current state listed in
 * stillStates disables the animator, and one in disabledStates deactivates its GameObject. Play,
 * SetTrigger and SetBool call RestoreState first to bring both back, while SetFloat and SetInteger
 * are skipped whenever the object is inactive. currentState holds the last sampled full path hash,
 * and runOnceBeforeReportingStateChange delays both the shutdown and that hash until a still state
 * has looped once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace RalveZa
{
    public class TurboAnimatorWrapper : MonoBehaviour
    {
        public Animator externalAnimator;   // a reference to the parent animator, NEVER touch this animator
        private Animator _animator;         // a private reference to this
        public bool allowAlwaysAnimate;
        public List<string>stillStates = new List<string>();
        public List<string>disabledStates = new List<string>();
        public int currentState;
        public bool runOnceBeforeReportingStateChange;
        /// <summary>
        /// Fractional normalized time seen on first sampling a still state; negative means no entry
        /// is recorded yet.
        /// </summary>
        private float normalizedTimeAtEntry = -1; // < 0 means "recalculate"
        private float nextTime;
        private const float updateFrequency = 0.2f;
        private AnimatorStateInfo stateInfo;
        private AnimatorTransitionInfo transInfo;
        private float normalizedTime;

        public Animator animator
        {
            get
            {
                if (externalAnimator != null)
                    return externalAnimator;

                if (gameObject == null)
                    return null;

                if (_animator == null)
                {
                    _animator = GetComponent<Animator>();
                }

                return _animator;
            }
        }

        /* AnimatorWrapper */
        public AnimatorCullingMode cullingMode { get { return animator.cullingMode; } set { animator.cullingMode = value; } }
        public RuntimeAnimatorController runtimeAnimatorController { get { return animator.runtimeAnimatorController; } set { animator.runtimeAnimatorController = value; } }
        
        protected void Awake ()
        {
            // Unless allowAlwaysAnimate is set, the animator stops updating transforms while off
            // screen.
            if (!allowAlwaysAnimate)
                animator.cullingMode = AnimatorCullingMode.CullUpdateTransforms;

            SetNextRefreshTime(updateFrequency);
        }

        public Animator GetAnimator()
        {
            return animator;
        }

        public void SetToRunStatesOnceBeforeReportingStateChange()
        {
            runOnceBeforeReportingStateChange = true;
        }

        //---AnimatorWrapper interface
        public void Play(string stateName, int layer, float normalizedTime)
        {
            // Update may have disabled the animator or deactivated its object; without restoring
            // first, the activeInHierarchy check below would drop the call.
            RestoreState ();
            
            if(animator.runtimeAnimatorController != null && animator.gameObject.activeInHierarchy)
                animator.Play(stateName, layer, normalizedTime);
        }

        public void SetTrigger(string name)
        {
            RestoreState ();
            
            if (animator.gameObject.activeInHierarchy)
                animator.SetTrigger(name);
        }

        public void SetBool(string name, bool value)
        {
            RestoreState ();

            if (animator.gameObject.activeInHierarchy)
                animator.SetBool(name, value);
        }
        
        public void SetFloat(string name, float value)
        {
            // No RestoreState here, so the value is skipped while a disabled state has the object
            // deactivated.
            if (animator.gameObject.activeInHierarchy)
                animator.SetFloat(name, value);
        }

        public void SetInteger(string name, int value)
        {
            if (animator.gameObject.activeInHierarchy)
                animator.SetInteger(name, value);
        }

        public bool GetBool(string name)
        {
            return animator.GetBool(name);
        }

        public float GetFloat(string name)
        {
            return animator.GetFloat(name);
        }

        public void Rebind()
        {
            animator.Rebind();
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            return animator.GetCurrentAnimatorStateInfo(layer);
        }
        //---
        
        private void RestoreState ()
        {
            // Both objects are activated because, with externalAnimator set, the animator may live
            // on a different object.
            gameObject.SetActive(true);
            animator.gameObject.SetActive(true);
            animator.enabled = true;

            // Pushes the next sample back so a newly requested state has time to start before it
            // is judged.
            SetNextRefreshTime(updateFrequency);
        }

        public void AddStillState(string state)
        {
            stillStates.Add(state);
        }

        public void ClearStillStates()
        {
            // Needed because Update samples only enabled animators, so one stopped by a still
            // state would stay stopped.
            animator.enabled = true;

            stillStates.Clear();
        }

        private void SetNextRefreshTime(float duration)
        {
            // Due 0.2 seconds from now with up to 0.05 seconds of jitter: at Time.time 10 it lands
            // between 10.15 and 10.25, so wrappers started together do not all sample on the same
            // frame.
            nextTime = Time.time + updateFrequency + UnityEngine.Random.Range(-0.05f, 0.05f);
        }

        public bool IsCurrentStateName(string name)
        {
            // currentState is a full path hash, so a match needs the full path form, layer name
            // and state joined by a dot.
            int hash = Animator.StringToHash(name);
            return (hash == currentState);
        }

        private void Update()
        {
            if (Time.time > nextTime)
            {
                if (animator.enabled && animator.runtimeAnimatorController != null && animator.gameObject.activeInHierarchy)
                {
                    stateInfo = animator.GetCurrentAnimatorStateInfo(0);
                    transInfo = animator.GetAnimatorTransitionInfo(0);

                    // A non-zero transition hash means the animator is blending, so no state is
                    // judged mid-transition.
                    if (transInfo.nameHash != 0)
                    {
                        SetNextRefreshTime(updateFrequency);
                        return;
                    }

                    bool isStillState = false;

                    for (int i = 0; i < stillStates.Count; i++)
                    {
                        if (stateInfo.IsName(stillStates[i]))
                        {
                            isStillState = true;
                        }
                    }

                    bool shouldDisable = false;

                    for (int i = 0; i < disabledStates.Count; i++)
                    {
                        if (stateInfo.IsName(disabledStates[i]))
                        {
                            shouldDisable = true;
                        }
                    }

                    if(runOnceBeforeReportingStateChange == true)
                    {
                        // Only change out of idle once
                        if(isStillState == true)
                        {
                            // Only the fractional part is kept: a normalized time of 2.3 counts as
                            // 0.3.
                            normalizedTime = stateInfo.normalizedTime - (float)Math.Truncate(stateInfo.normalizedTime);
                            // Trace: a first sample of 0.3 stores the entry and holds everything
                            // back; a later 0.7 is still above it, so the wait goes on; a later
                            // 0.1 is below it, meaning the state wrapped, so the entry is cleared
                            // and the state reported and shut down.
                            if (normalizedTimeAtEntry < 0)
                            {
                                // Store State
                                // Note down the initial normalizedTime so we know if we've gone over (or looped)
                                normalizedTimeAtEntry = normalizedTime;
                                isStillState = false;
                                shouldDisable = false;
                            }
                            else if (normalizedTimeAtEntry > normalizedTime)
                            {
                                normalizedTimeAtEntry = -1;
                                currentState = stateInfo.fullPathHash;
                            }
                            else
                            {
                                // Wait for state to loop
                                isStillState = false;
                                shouldDisable = false;
                            }
                        }
                        else
                        {
                            normalizedTimeAtEntry = -1;
                            currentState = stateInfo.fullPathHash;
                        }

                    }
                    else
                    {
                        currentState = stateInfo.fullPathHash;
                    }
                    
                    if (isStillState)
                    {
                        // Once disabled, this animator is passed over above until RestoreState or
                        // ClearStillStates enables it again.
                        animator.enabled = false;
                    }

                    if (shouldDisable)
                    {
                        // If the animator sits on this object, the wrapper's own Update stops too
                        // until RestoreState reactivates it.
                        animator.gameObject.SetActive(false);
                    }

                }

                SetNextRefreshTime(updateFrequency);
            }
        }
    }
}

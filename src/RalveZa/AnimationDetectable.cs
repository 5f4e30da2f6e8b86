/*
 * Tracks whether the attached Animator is mid-animation and broadcasts each start and end through
 * two signals. OnAnimationStarted and OnAnimationEnded both set isAnimating before dispatching, so
 * listeners already see the new state.
 */
using UnityEngine;
using strange.extensions.signal.impl;
using System;

namespace RalveZa
{
    [RequireComponent(typeof(Animator))]
	[ExecuteInEditMode]
    public class AnimationDetectable : MonoBehaviour
    {
        public Animator animator
        {
            get;
			private set;
        }

        [NonSerialized]
        public bool isAnimating;

        public readonly Signal<AnimationDetectable> animationStartedSignal = new Signal<AnimationDetectable>();

        public readonly Signal<AnimationDetectable> animationEndedSignal = new Signal<AnimationDetectable>();

        void Awake()
        {
            this.animator = this.GetComponent<Animator>();
        }

        void OnAnimationStarted()
        {
            this.isAnimating = true;
            this.animationStartedSignal.Dispatch(this);
        }

        void OnAnimationEnded()
        {
            this.isAnimating = false;
            this.animationEndedSignal.Dispatch(this);
        }

        void OnDisable()
        {
            // Disabling while isAnimating is true sends the end signal, so listeners that saw a
            // start also get a matching end.
            if (this.isAnimating)
            {
                this.OnAnimationEnded();
            }
        }
    }
}

/*
 * Turns animation events into strange signals. Animation events call these private methods by name
 * on this GameObject, and each method dispatches the matching public signal. Listeners subscribe
 * to the signals rather than to the animator. The signals are readonly and created along with the
 * component, so listeners can attach before any clip plays.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace RalveZa
{
    public class UnitAnimationEventSignals : MonoBehaviour
    {
        public readonly Signal onAttackEffectCharge = new Signal();
        public readonly Signal onAttackEffectEmit = new Signal();
        public readonly Signal onAttackEffectHit = new Signal();
        public readonly Signal onAttackEffectStop = new Signal();
        public readonly Signal onAttackReturnControl = new Signal();
        public readonly Signal onDeployLandedOnGround = new Signal();
        public readonly Signal onChargeStatusEffectStart = new Signal();
        public readonly Signal<string> onPlaySoundFX = new Signal<string>();
        public readonly Signal<int, string> onStartGeneric = new Signal<int, string>();
        public readonly Signal<int> onStopGeneric = new Signal<int>();

        void AttackEffectCharge()
        {
            onAttackEffectCharge.Dispatch();
        }

        void AttackEffectEmit()
        {
            onAttackEffectEmit.Dispatch();
        }

        void AttackEffectHit()
        {
            onAttackEffectHit.Dispatch();
        }

        void AttackEffectStop()
        {
            onAttackEffectStop.Dispatch();
        }

        void AttackReturnControl()
        {
            onAttackReturnControl.Dispatch();
        }

        void DeployLandedOnGround()
        {
            onDeployLandedOnGround.Dispatch();
        }

        void ChargeStatusEffectStart()
        {
            onChargeStatusEffectStart.Dispatch();
        }

        /// <summary>
        /// The event's string parameter is passed on to listeners unchanged as the sound file name.
        /// </summary>
        void PlaySoundFX( string file )
        {
            onPlaySoundFX.Dispatch(file);
        }

        /// <summary>
        /// Taking the whole AnimationEvent lets a single event carry two values: its int parameter
        /// becomes the index and its string parameter becomes the function name.
        /// </summary>
        void StartGeneric(AnimationEvent animationEvent)
        {
            int index = animationEvent.intParameter;
            string functionName = animationEvent.stringParameter;

            onStartGeneric.Dispatch(index, functionName);
        }

        /// <summary>
        /// Only an int arrives here, so a listener can match it against the index sent earlier by
        /// StartGeneric.
        /// </summary>
        void StopGeneric(int index)
        {
            onStopGeneric.Dispatch(index);
        }
    }
}

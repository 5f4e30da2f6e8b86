/*
 * One selectable row of the unit emote menu. It holds the emote model it stands for and the tweens
 * that open and close it. UnitEmotesView calls SetupTweens, Init and Show on it, and
 * UnitEmotesMediator reads associatedEmoteComponent when the row is chosen.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
    public class UnitEmotesEntryView : View
    {
        public LocalizedLabel textLabel;
        public InputDetectable input;
        public GestureDetectable gesture;
        public GameObject highlightObject;
        public UITweener[] openMenuTweeners;
        /// <summary>
        /// The position in the opening stagger: each tween's delay is delayBetween × order, so 0.05
        /// with order 3 waits 0.15 s.
        /// </summary>
        public int order;
        public GameObject lineObject;

        public EmoteComponentModel associatedEmoteComponent;

        protected override void Awake()
        {
            base.Awake();
        }

        public void Init(EmoteComponentModel emoteComponent)
        {
            associatedEmoteComponent = emoteComponent;
            textLabel.SetLabel(emoteComponent.text);
        }

        public void Show()
        {
            foreach(var tween in openMenuTweeners)
            {
                tween.enabled = true;
                // Forcing the factor to 0 makes every opening start from the closed pose, even if
                // an earlier tween was halfway through. Hide does the same from 1 in reverse.
                tween.tweenFactor = 0;
                tween.PlayForward();
            }
        }

        public void Hide()
        {
            foreach (var tween in openMenuTweeners)
            {
                tween.enabled = true;
                tween.tweenFactor = 1;
                tween.PlayReverse();
            }
        }

        public void SetupTweens(float delayBetween, float duration, AnimationCurve scaleAnimationCurve, AnimationCurve positionAnimationCurve)
        {
            foreach (var tween in openMenuTweeners)
            {
                // A tween that is neither position nor scale keeps its own curve but still gets
                // the delay and duration.
                if(tween is TweenPosition)
                {
                    tween.animationCurve = positionAnimationCurve;
                }
                else if (tween is TweenScale)
                {
                    tween.animationCurve = scaleAnimationCurve;
                }

                tween.delay = delayBetween * order;
                tween.duration = duration;
            }
        }

        public void SetLineActive(bool active)
        {
            lineObject.SetActive(active);
        }

        public void SetHighLightActive(bool active)
        {
            highlightObject.SetActive(active);
        }
    }
}

/*
 * Fades a UI panel's alpha over time using Unity coroutines, with FadeIn targeting 1 and FadeOut
 * targeting 0. Each entry point starts a wrapper coroutine, which starts DoFadeAnimation and waits
 * on it, so callers can also yield on the Coroutine methods directly. Each frame, the elapsed
 * fraction is shaped by fadeCurve and used to lerp from the panel's alpha at the start of the
 * fade. SetAlpha keeps the panel's active state and isVisible in step with the alpha.
 */
using System;
using System.Collections;
using UnityEngine;

namespace RalveZa
{
    public class FadeToBlackService : MonoBehaviour, IFadeToBlackService
    {
        public AnimationCurve fadeCurve;
        public UIPanel fadePanel;
        [Range(0f, 3f)] public float defaultDuration = 1f;
        public bool isVisible { get; private set; }
        public bool isCurrentlyFading { get; private set; }

        public void SetPanel(UIPanel panel)
        {
            fadePanel = panel;
            // Resets to fully transparent, which also deactivates the panel.
            SetAlpha(0f);
        }

        public void FadeIn(float customDuration = -1f, float delay = 0f, Action onComplete = null)
        {
            StartCoroutine(FadeInCoroutine(customDuration, delay, onComplete));
        }

        public void FadeOut(float customDuration = -1f, float delay = 0f, Action onComplete = null)
        {
            StartCoroutine(FadeOutCoroutine(customDuration, delay, onComplete));
        }

        public IEnumerator FadeInCoroutine(float customDuration = -1f, float delay = 0f, Action onComplete = null)
        {
            // A negative duration, including the default -1, means defaultDuration; zero is kept
            // and handled as an instant jump.
            float duration = customDuration < 0f ? defaultDuration : customDuration;
            Coroutine currentFadeCoroutine = StartCoroutine(DoFadeAnimation(1f, duration, delay, onComplete));
            yield return currentFadeCoroutine;
        }

        public IEnumerator FadeOutCoroutine(float customDuration = -1f, float delay = 0f, Action onComplete = null)
        {
            float duration = customDuration < 0f ? defaultDuration : customDuration;
            Coroutine currentFadeCoroutine = StartCoroutine(DoFadeAnimation(0f, duration, delay, onComplete));
            yield return currentFadeCoroutine;
        }

        private IEnumerator DoFadeAnimation(float targetAlpha, float duration, float delay, Action onComplete = null)
        {
            // Without a panel the fade ends at once, isCurrentlyFading is left untouched and
            // onComplete is not called.
            if (fadePanel == null)
            {
                yield break;
            }
            
            isCurrentlyFading = true;
            
            yield return new WaitForSeconds(delay);
            
            if(duration == 0f)
            {
                SetAlpha(targetAlpha);
                isCurrentlyFading = false;
                onComplete?.Invoke();
                yield break;
            }
            
            // Starts from the current alpha; for example, startAlpha 0.4, target 0 and a linear
            // curve at t 0.5 give 0.2.
            float startAlpha = fadePanel.alpha;
            float timeElapsed = 0f;

            while (timeElapsed < duration)
            {
                float t = Mathf.Clamp01(timeElapsed / duration);
                float curvedT = fadeCurve.Evaluate(t);
                SetAlpha(Mathf.Lerp(startAlpha, targetAlpha, curvedT));
                yield return null;
                // Time advances after the yield, so the first frame uses t 0, and the exact target
                // is set after the loop.
                timeElapsed += Time.deltaTime;
            }

            SetAlpha(targetAlpha);
            isCurrentlyFading = false;

            onComplete?.Invoke();
        }
        
        private void SetAlpha(float a)
        {
            fadePanel.alpha = a;
            // Alpha exactly 0 deactivates the panel's GameObject, and any positive alpha activates
            // it.
            fadePanel.gameObject.SetActive(a > 0f);
            isVisible = a > 0f;
        }
    }
}

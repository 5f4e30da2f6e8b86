/*
 * Shows XP as a label and as a fill sprite whose right anchor fraction is the progress.
 * UpdateXpProgress sets the label at once. If the object is inactive it sets the fill directly; if
 * active it animates the fill in numXpIncrements steps after xpUpgradeDelay. A secondLevelProgress
 * of zero or more means a level-up: after the first fill, the bar starts again from zero and fills
 * to that value.
 */
using UnityEngine;

namespace RalveZa {
    public class XPBarView : strange.extensions.mediation.impl.View {
        public UISprite xpProgressFillSprite;
        public LocalizedLabel xpProgressLabel; // label for the percentages

        public float xpUpgradeDelay = 1.0f;
        public int numXpIncrements = 6;
        public float incrementDelay = 0.05f;


        public void SetMaxLevel() {
            xpProgressLabel.SetLabel("XP_MAX");
            xpProgressFillSprite.rightAnchor.relative = 1.0f;
        }

        public void UpdateXpProgress(float currentLevelProgress, float secondLevelProgress, long xpCollected,
            long nextLevelXP) {
            // Only currentLevelProgress is clamped to 0..1; secondLevelProgress is used as given.
            currentLevelProgress = Mathf.Clamp01(currentLevelProgress);
            xpProgressLabel.SetLabel(string.Format("{0}/{1}", xpCollected, nextLevelXP));

            // if the view's not active, set the bar progress without lerping
            if (!gameObject.activeInHierarchy) {
                // A coroutine cannot be started on an inactive GameObject, so the final value is
                // applied directly instead.
                xpProgressFillSprite.rightAnchor.relative = secondLevelProgress >= 0.0f ? secondLevelProgress : currentLevelProgress;
            } else { // otherwise, lerp in steps
                StartCoroutine(UpdateXPGradually(currentLevelProgress, secondLevelProgress));
            }
        }

        private System.Collections.IEnumerator UpdateXPGradually(float currentProgress, float secondLevelProgress) {
            float startValue = xpProgressFillSprite.rightAnchor.relative;

            // new progress is less that current - this means a level up
            if (startValue > currentProgress) {
                // When progress goes down, the bar jumps to its final value with no delay and no
                // animation.
                xpProgressFillSprite.rightAnchor.relative = secondLevelProgress >= 0.0f ? secondLevelProgress : currentProgress;
                yield break;
            }

            yield return new WaitForSeconds(xpUpgradeDelay);

            for (int i = 0; i < numXpIncrements; i++) {
                // The steps are linear and end exactly on the target. For example, from 0.2 to 0.8
                // in 6 steps, the fill goes 0.3, 0.4, and so on up to 0.8.
                float newProgress = startValue + (i + 1) * (currentProgress - startValue) / numXpIncrements;
                xpProgressFillSprite.rightAnchor.relative = newProgress;
                yield return new WaitForSeconds(incrementDelay);
            }

            // For a level-up, the second pass starts from an empty bar. For example, a target of
            // 0.6 in 6 steps gives 0.1 through 0.6.
            if (secondLevelProgress >= 0.0f) {
                startValue = 0.0f;
                for (int i = 0; i < numXpIncrements; i++) {
                    float newProgress = (i + 1) * (secondLevelProgress - startValue) / numXpIncrements;
                    xpProgressFillSprite.rightAnchor.relative = newProgress;
                    yield return new WaitForSeconds(incrementDelay);
                }
            }
        }
    }
}

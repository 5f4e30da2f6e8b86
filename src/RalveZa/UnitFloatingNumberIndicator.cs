/*
 * Shows a floating number with an optional extra label and two modifier objects. It plays the
 * "play" clip for a set duration and then hides the animator object. Each run takes a new playId.
 * A forced restart therefore supersedes an earlier run: after its wait, the older coroutine sees a
 * changed id and exits without hiding or clearing isPlaying.
 */
using System.Collections;
using UnityEngine;

namespace RalveZa
{
    public class UnitFloatingNumberIndicator : MonoBehaviour
    {
        public Animator animator;
        public LocalizedLabel numberLabel;
        public LocalizedLabel extraNumberLabel;
        public GameObject modifier1;
        public GameObject modifier2;
        public float duration;
        public Color normalColor;
        public Color healColor;

        private bool isPlaying = false;
        private int playId = 0;

        private void Awake()
        {
            // Starts hidden until Init plays it.
            animator.gameObject.SetActive(false);
        }

        public void Init(string text, string text2, bool mod1 = false, bool mod2 = false, bool forceRestart = false, bool isHeal = false)
        {
            // The labels and modifiers update even when the coroutine then declines to restart the
            // animation.
            numberLabel.SetLabel(text);
            SetLabelColor(isHeal);

            if (extraNumberLabel != null)
            {
                extraNumberLabel.SetLabel(text2);
            }

            if (modifier1 != null)
            {
                modifier1.SetActive(mod1);
            }

            if (modifier2 != null)
            {
                modifier2.SetActive(mod2);
            }

            StartCoroutine(PlayCoroutine(forceRestart));
        }

        private void SetLabelColor(bool isHeal)
        {
            if (numberLabel.label != null)
            {
                numberLabel.label.color = isHeal ? healColor : normalColor;
            }

            if (numberLabel.labelTMP != null)
            {
                numberLabel.labelTMP.color = isHeal ? healColor : normalColor;
            }
        }

        IEnumerator PlayCoroutine(bool forceRestart)
        {
            // dont activate the new one, if the current one count is still in progress
            if (isPlaying && !forceRestart)
            {
                yield break;
            }

            isPlaying = true;
            // Example: the first run takes id 1 and a forced restart takes id 2. When run 1's wait
            // ends, 1 differs from 2, so it exits and run 2 does the hiding.
            int id = ++playId;
            animator.gameObject.SetActive(true);
            animator.Play("play", 0, 0f);
            yield return new WaitForSeconds(duration);
            if (id != playId)
            {
                yield break;
            }
            isPlaying = false;

            // Covers the animator being destroyed during the wait.
            if(animator != null)
                animator.gameObject.SetActive(false);
        }
    }
}

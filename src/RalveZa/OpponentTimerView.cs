/*
 * Fills a bar from left to right over a set duration. InitTimer records the start time and length,
 * and while the timer is active, each frame sets the bar's right anchor to the elapsed fraction.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
    public class OpponentTimerView : View
    {
        public GameObject contents;

        public UISprite solidBarSprite;

        private bool timerActive;

        private float startTime;

        private float duration;

        public void SetTimerActive(bool active)
        {
            contents.SetActive(active);
            timerActive = active;
        }

        public void InitTimer(float seconds)
        {
            startTime = Time.time;
            duration = seconds;
        }

        private void Update()
        {
            if (timerActive)
            {
                // The fraction is clamped to the range 0 to 1: 15 s into a 60 s timer gives 0.25,
                // and past the end the bar stays full.
                float percent = Mathf.Clamp((Time.time - startTime) / duration, 0f, 1f);
                solidBarSprite.rightAnchor.relative = percent;
                solidBarSprite.UpdateAnchors();
            }
        }
    }
}

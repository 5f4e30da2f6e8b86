/*
 * Runs a match timer display as a state machine that moves at most one state per UpdateTimer call.
 * StartTimer hides the ring and enters Started. The ring appears, with a sound and the
 * countdown-started signal, once remaining time reaches presentProgressTime. Per-second beats
 * begin at presentCountdownTime. At zero it completes and hides on the following update. EndTimer
 * hides it and returns to NotStarted from any state. Audio infos are resolved after injection and
 * again on each start, falling back to a fixed key when the configured one gives null.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
    public class BrickMatchTimerView : View
    {
        public Animator animator;
        public LocalizedLabel timeLeftLabel;
        public LocalizedLabel countdownLabel;
        public UITexture ringFillSprite;

        private State state = State.NotStarted;
        private float timeRemaining = 0;
        /// <summary>
        /// Thresholds in seconds; these defaults are replaced on each StartTimer call.
        /// </summary>
        private int presentProgressTime = 30;
        private int presentCountdownTime = 10;
        /// <summary>
        /// Second shown by the last beat; a new beat fires when the rounded-up remaining time drops
        /// below it.
        /// </summary>
        private int lastCountDownBeatSecond = 0;

        [AudioKeyProperty]
        public string audioKeyTimerAppear;

        [AudioKeyProperty]
        public string audioKeyTimerCount;

        private AudioInfoVO audioInfoAppear;
        private AudioInfoVO audioInfoCount;

        [Inject]
        public BrickMatchTimerCountdownStarted brickMatchTimerCountdownStarted { get; set; }

        [Inject]
        public IAudioService audioService { get; set; }

        [PostConstruct]
        public void PostConstruct()
        {
            SetupAudioInfos();    
        }

        private void SetupAudioInfos()
        {
            if(audioInfoAppear == null) {
                audioInfoAppear = audioService.GetAudioInfo(audioKeyTimerAppear) ??
                                  audioService.GetAudioInfo(1931877462);
            }

            if(audioInfoCount == null) {
                audioInfoCount = audioService.GetAudioInfo(audioKeyTimerCount) ??
                                  audioService.GetAudioInfo(1931877462);
            }
        }

        public void StartTimer(float duration, int presentProgressTime, int presentCountdownTime)
        {
            this.presentProgressTime = presentProgressTime;
            this.presentCountdownTime = presentCountdownTime;

            gameObject.SetActive(true);


            // The animator is only touched when active and enabled; here it is reset to its hidden
            // state so the later present animation starts from there.
            if(animator.isActiveAndEnabled) {
                animator.SetBool("is_visible", false);
                animator.Play("hidden");
            }
            
            this.timeRemaining = duration;
            state = State.Started;

            SetupAudioInfos();
        }

        public void EndTimer()
        {
            this.timeRemaining = 0;

            if(animator.isActiveAndEnabled)
            {
                animator.SetBool("is_visible", false);
            }

            state = State.NotStarted;
        }

        public void UpdateTimer(float duration)
        {
            timeRemaining = duration;

            switch(state)
            {
            case State.NotStarted:
                // Returns before the fill update, so an idle timer leaves the ring as it was.
                return;

            case State.Started:

                // With presentProgressTime 30, the first update at 30 or less shows the ring;
                // beats still need a later call even if the time is already below
                // presentCountdownTime.
                if(timeRemaining <= presentProgressTime)
                {
                    animator.SetBool("is_visible", true);
                    animator.Play("present");
                    state = State.Presented;

                    if(null != brickMatchTimerCountdownStarted)
                    {
                        brickMatchTimerCountdownStarted.Dispatch();
                    }

                    audioService.PlayFX(audioInfoAppear);
                }

                break;

            case State.Presented:

                if(timeRemaining <= presentCountdownTime)
                {
                    PlayCountdownBeat();
                    state = State.CountDown;
                }

                break;

            case State.CountDown:

                // Rounding up groups each second's span: after a beat at 10, remaining 9.6 gives
                // 10 and no beat, while 9.0 gives 9 and a beat.
                int nextCountDownBeatSecond = Mathf.CeilToInt(timeRemaining);

                if(nextCountDownBeatSecond < lastCountDownBeatSecond)
                {
                    PlayCountdownBeat();
                }

                // Complete is only reached here; the ring is hidden on the next UpdateTimer call,
                // not this one.
                if(timeRemaining <= 0)
                {
                    state = State.Complete;
                }

                break;

            case State.Complete:
                animator.SetBool("is_visible", false);
                state = State.NotStarted;

                break;
            }

            // Fill rises from 0 to 1 as time falls from presentProgressTime to 0: a 30 window with
            // 12 remaining gives 0.6, and anything above 30 clamps to 0.
            ringFillSprite.fillAmount = 1.0f - Mathf.Clamp01(timeRemaining / presentProgressTime);
        }

        private void PlayCountdownBeat()
        {
            // Stored first so the CountDown case compares later times against this second.
            lastCountDownBeatSecond = Mathf.CeilToInt(timeRemaining);

            animator.Play("countdown_beat");

            countdownLabel.SetLabel(lastCountDownBeatSecond.ToString());

            audioService.PlayFX(audioInfoCount);
        }

        private enum State
        {
            NotStarted,
            Started,
            Presented,
            CountDown,
            Complete
        }
    }
}

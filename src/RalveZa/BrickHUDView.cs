/*
 * Shows the mascot's title and speech bubble through presentable views, and holds the match timer
 * view and the end-turn background. Each SetSpeech or ClearSpeech call starts a coroutine that
 * hides whatever is showing, waits for the title fade, then presents the new title and the
 * matching speech presentable. A shared counter lets the newest request cancel older ones at their
 * checkpoints. The last untimed message is stored so that timed messages and RevertToPrevious can
 * bring it back. Init must be given the owning BrickView before currentEmotion is read.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using System.Collections;

namespace RalveZa
{
    /// <summary>
    /// The presentableView getter below fetches this required component lazily from the same
    /// GameObject.
    /// </summary>
    [RequireComponent(typeof(BasePresentableView))]
    public class BrickHUDView : View
    {
        #region Title
        [Header("Title")]
        public BasePresentableView titlePresentable;
        public LocalizedLabel titleLabel;
        public ColorSwatch titleLabelGlowColor;
        public ColorSwatch titleLabelWarnGlowColor;
        #endregion

        #region Speech
        [Header("Speech")]
        public BasePresentableView speechPresentable;
        public LocalizedLabel speechLabel;

        public BasePresentableView speechContinuePresentable;
        #endregion

        #region Custom Speech Messages
        [Header("Special Speech Messages")]

        public BasePresentableView htoActivatedMessagePresentable;
        public BasePresentableView playBattlesMessagePresentable;
        #endregion

        #region Match Timer
        [Header("Match Timer")]
        public BrickMatchTimerView matchTimerView;
        #endregion

        #region End Turn Bg
        [Header("End Turn Bg")]
        public GameObject endTurnBg;
        public UITweener endTurnPulsate;
        #endregion

        #region Private Properties
        private BasePresentableView _presentableView;
        private BasePresentableView currentSpeechPresentable;

        /// <summary>
        /// Remembered so a timed message or RevertToPrevious can restore the last persistent
        /// speech.
        /// </summary>
        private BrickSpeechMessageType prevSpeechMessageType = BrickSpeechMessageType.Custom;

        private string prevTitleMessage;
        private string prevSpeechMessage;

        /// <summary>
        /// Each speech coroutine takes a new id; an older one stops at its next check once a newer
        /// one has started, so only the latest request finishes.
        /// </summary>
        private int coroutineIdentifier = 0;

        private BrickView mainView;
        #endregion

        #region Properties
        /// <summary>
        /// The lookup runs on the first access and the result is cached, so later reads skip
        /// GetComponent.
        /// </summary>
        public BasePresentableView presentableView {
            get {
                if(_presentableView == null) {
                    _presentableView = GetComponent<BasePresentableView>();
                }

                return _presentableView;
            }
        }

        /// <summary>
        /// This reads through mainView, so it throws NullReferenceException if Init has not run
        /// yet.
        /// </summary>
        private BrickEmotion currentEmotion
        {
            get { return mainView.currentEmotion; }
        }

        #endregion

        /// <summary>
        /// The BrickView passed in is the source that currentEmotion reads from.
        /// </summary>
        public void Init(BrickView view)
        {
            mainView = view;
        }


        /// <summary>
        /// Hard clears and forgets the stored message; RevertToPrevious re-shows it.
        /// </summary>
        public void ClearSpeech(BrickClearSpeechType clearType)
        {
            switch(clearType)
            {
                case BrickClearSpeechType.Hard:
                    prevSpeechMessageType = BrickSpeechMessageType.Custom;

                    prevTitleMessage = string.Empty;
                    prevSpeechMessage = string.Empty;

                    // An empty title hides the title and any current speech, then the coroutine
                    // exits before storing anything, so the cleared state is not remembered.
                    StartCoroutine(SetSpeechCoroutine(prevSpeechMessageType, string.Empty, string.Empty));
                    break;
                case BrickClearSpeechType.RevertToPrevious:
                    // The stored message is replayed with a duration of zero, so it stays up and
                    // stores itself again as the previous message. After a hard clear the stored
                    // title is empty, so this only hides.
                    StartCoroutine(SetSpeechCoroutine(prevSpeechMessageType, prevTitleMessage, prevSpeechMessage));
                    break;
            }
        }

        /// <summary>
        /// The coroutine is not awaited. A later call on this view takes a newer id and makes this
        /// one stop at its next check.
        /// </summary>
        public void SetSpeech(BrickSpeechMessageType meesageType, string title, string speech = null, bool showContinue = false, float duration = 0.0f)
        {
            StartCoroutine(SetSpeechCoroutine(meesageType, title, speech, showContinue, duration));
        }

        /// <summary>
        /// PlayButton messages are ignored here and change nothing, not even the stored previous
        /// message.
        /// </summary>
        private IEnumerator SetSpeechCoroutine(BrickSpeechMessageType messageType, string title, string speech = null, bool showContinue = false, float duration = 0.0f)
        {
            if(messageType == BrickSpeechMessageType.PlayButton)
            {
                yield break;
            }

            string localizedTitle = Localization.Get(title);
            // The id is taken only after the PlayButton early exit, so an ignored PlayButton
            // request does not cancel one that is already running.
            int id = ++coroutineIdentifier;

            // The current speech is hidden right away, before any wait, even if a newer request
            // later supersedes this one.
            if(currentSpeechPresentable != null)
            {
                if(currentSpeechPresentable.state == PresentState.Presented || currentSpeechPresentable.state == PresentState.Presenting)
                {
                    currentSpeechPresentable.HideView();
                }
            }

            // HIDE TITLE PRESENTABLE
            if(titleLabel.GetText() != localizedTitle || string.IsNullOrEmpty(title))
            {
                // The wait is 0.2s, or the fade's own duration when the title uses a
                // FadePresentableView, plus a 0.05s margin. For example, a 0.3s fade waits 0.35s.
                // When the title is unchanged and not empty, this whole hide-and-wait step is
                // skipped, so the title does not flicker.
                float hideDuration = 0.2f;

                FadePresentableView fade = titlePresentable as FadePresentableView;

                if(null != fade)
                {
                    hideDuration = fade.animationDuration;
                }

                titlePresentable.HideView();

                yield return new WaitForSeconds(hideDuration + 0.05f);
            }

            // A newer request may have started during the wait. If so, this coroutine stops before
            // it touches any labels.
            if(id != coroutineIdentifier) { 
                yield break; 
            }

            // CHOOSE SPEECH TYPE
            currentSpeechPresentable = null;
            // A Custom message with empty speech shows only the title. HtoActivated uses its own
            // presentable, and every other type shows no bubble.
            if(messageType == BrickSpeechMessageType.Custom 
               && !string.IsNullOrEmpty(speech))
            {
                currentSpeechPresentable = speechPresentable;
            }
            else if(messageType == BrickSpeechMessageType.HtoActivated)
            {
                currentSpeechPresentable = htoActivatedMessagePresentable;
            }
            


            // An empty title ends here after hiding, which is how clearing works.
            if(string.IsNullOrEmpty(title)) {
                yield break;
            }

            // Only untimed messages become the one to revert to; timed ones are temporary.
            if(duration <= 0)
            {
                prevSpeechMessageType = messageType;
                prevTitleMessage = title;
                prevSpeechMessage = speech;
            }

            if(id != coroutineIdentifier) { 
                yield break; 
            }

			// Warning messages use the warning glow and alert swatch; all others use the primary
			// ones.
			titleLabel.label.effectColor = messageType == BrickSpeechMessageType.CustomWarning ? 
                titleLabelWarnGlowColor.color : titleLabelGlowColor.color;

            // The title text changes only after the hide wait, so the old text is not seen
            // swapping while still visible.
            titleLabel.localizedText = localizedTitle;
            titlePresentable.PresentView();

            // The swatch follows the same warning check as the glow color, so the widget and the
            // label glow stay in step.
            GUIUtils.SetActiveColorSwatch(titlePresentable.widget, messageType == BrickSpeechMessageType.CustomWarning ? 
                ColorID.ALERT : ColorID.PRIMARY);

            if(currentSpeechPresentable != null)
            {
                // START SPEECH PRESENTATION
                if(messageType == BrickSpeechMessageType.Custom)
                {
                    // The label is filled before the bubble is presented 0.1s later, so the bubble
                    // first appears with the new text.
                    this.speechLabel.SetLabel(speech);

                    // Scale zero keeps the continue indicator invisible even though its visibility
                    // is set separately below.
                    speechContinuePresentable.transform.localScale = showContinue ? Vector3.one : Vector3.zero; 
                    speechContinuePresentable.HideView(false);
                }

                // DELAY A LITTLE BIT

                yield return new WaitForSeconds(0.1f);

                // This is the last check before presenting. A request that was superseded during
                // the 0.1s delay presents no bubble.
                if(id != coroutineIdentifier) { 
                    yield break; 
                }

                // START THAT SHIT UP
                if(currentSpeechPresentable != null)
                {
                    currentSpeechPresentable.PresentView();
                }
                
                // The continue indicator follows showContinue each time a bubble is presented.
                speechContinuePresentable.SetVisible(showContinue);
                
            }

            // Do timer publishment
            if(duration > 0.0f)
            {
                // Time is summed from Time.deltaTime once per frame, and the id is checked every
                // frame. A duration of 2 therefore runs about 2 seconds of frames unless a newer
                // request arrives first.
                float timeElapsed = 0.0f;
                while(timeElapsed < duration)
                {
                    timeElapsed += Time.deltaTime;

                    if(id != coroutineIdentifier) { 
                        yield break; 
                    }

                    yield return null;
                }

                // Restoring goes through SetSpeech, which takes a new id. The restored message
                // uses the default untimed settings with no continue indicator.
                SetSpeech(prevSpeechMessageType, prevTitleMessage, prevSpeechMessage);
            }
        }

        /// <summary>
        /// Both end-turn setters do nothing when their reference is not assigned.
        /// </summary>
        public void SetEndTurnBg(bool active)
        {
            if(endTurnBg != null)
            {
                endTurnBg.SetActive(active);
            }
        }

        public void SetEndTurnPulsate(bool active)
        {
            if(endTurnPulsate != null)
            {
                endTurnPulsate.enabled = active;
            }
        }
    }
}

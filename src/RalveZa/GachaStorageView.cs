/*
 * Shows one gacha storage slot in one of five states: empty, inactive, inactive-locked, ready to
 * open, or locked with a running timer. Each state setter turns its own panels on and the others
 * off. PlayPresentNewAnimation flies a copy of the reward image from presentStartPosition into the
 * slot along inspector curves, with input blocked, then restores the state panels and plays
 * appearance particles. SetImage loads the same image into both the slot and the flying copy, and
 * the animation waits for that copy to finish loading. OnDisable undoes whatever a half-finished
 * animation left behind.
 */
using System.Collections;
using UnityEngine;

namespace RalveZa {
    public class GachaStorageView : strange.extensions.mediation.impl.View {
        public UITexture gachaImage;
        public BundledImageView rewardImageView;

        public GameObject appearanceParticles;
        
        // locked state
        public GameObject lockedGo;
        public TimerView lockedTimer;
        public BasicButtonWithCost unlockButton;
        
        // inactive state
        public GameObject inactiveGo;
        public BasicButtonView inactiveButton;
        public LocalizedLabel inactiveTimeLabel;
        
        // readytoopen state 
        public GameObject tapToUnlockPanel;
        public GameObject readyToOpenGo;
        public AttentionStateHelper readyToOpenState;
        public BasicButtonView openButton;
        
        // inactivelocked state
        public GameObject inactiveLockedGo;
        public LocalizedLabel inactiveLockedTimeLabel;
        public BasicButtonWithCost bypassLockButton;

        public GameObject activitySpinner;
        
        [Header("Presenting New Gacha")]
        public BundledImageView presentNewImageView;
        public Vector3 presentStartPosition;
        public ItemVO associatedGacha;
        public GameObject statesRoot;
        public AnimationCurve speedCurve;
        public AnimationCurve scaleCurve;
        public AnimationCurve heightCurve;
        public float initialWait = 1.5f;
        public float waitForInputUnlock = 0.2f;
        public float moveDuration = 1.0f;
        
        [Header("Sounds")]
        [AudioKeyHashProperty]
        public int newChestArriveSound;
        [AudioKeyHashProperty]
        public int newChestLandSound;
        
        [Inject]
        public IInputService inputService { get; set; }
        
        [Inject]
        public IAudioService audioService { get; set; }
        
        /// <summary>
        /// Set while the arrival animation runs, so a second request exits at once instead of
        /// running a second animation on top.
        /// </summary>
        private bool isPresentingNew = false;
        
        /// <summary>
        /// Deactivating the object stops its coroutines, so this restores what PresentNewCoroutine
        /// may have left mid-way: input re-enabled, the flag cleared, the state panels shown and
        /// the flying copy hidden.
        /// </summary>
        private void OnDisable() {
            inputService.SetInputState(true,InputStateFlags.Animation);
            isPresentingNew = false;
            statesRoot.SetActive(true);
            presentNewImageView.gameObject.SetActive(false);
        }

        /// <summary>
        /// Skips playback when the audio service has not been injected.
        /// </summary>
        private void PlayAudio(int soundId) {
            if (audioService != null) {
                audioService.PlayFX(audioService.GetAudioInfo(soundId));
            }
        }

        public void SetGacha(ItemVO gacha) {
            associatedGacha = gacha;
        }

        public void SetImage(string image_url, IBundledTexturesLibrary bundledTextureLib) {
            rewardImageView.SetImage(image_url, bundledTextureLib);
            presentNewImageView.SetImage(image_url, bundledTextureLib);
        }

        /// <summary>
        /// Clears both the bundle id and the image and forgets the gacha. Then it hides every state
        /// panel, including the tap-to-unlock hint.
        /// </summary>
        public void SetToEmpty() {
            rewardImageView.currentBundleId = string.Empty;
            associatedGacha = null;
            rewardImageView.ClearImage();
            readyToOpenGo.SetActive(false);
            readyToOpenState.SetActive(false);
            tapToUnlockPanel.SetActive(false);
            lockedGo.SetActive(false);
            inactiveGo.SetActive(false);
            inactiveLockedGo.SetActive(false);
            SetActivitySpinnerActive(false);
        }

        /// <summary>
        /// This is the only state that shows tapToUnlockPanel. The countdown label appears only for
        /// a positive time; zero or a negative value hides it.
        /// </summary>
        public void SetToInactive(long timeToUnlock) {
            inactiveGo.SetActive(true);
            readyToOpenGo.SetActive(false);
            readyToOpenState.SetActive(false);
            tapToUnlockPanel.SetActive(true);
            lockedGo.SetActive(false);
            inactiveLockedGo.SetActive(false);
            SetActivitySpinnerActive(false);
            if (timeToUnlock > 0) {
                inactiveTimeLabel.gameObject.SetActive(true);
                inactiveTimeLabel.localizedText = TimerView.CreateTimeString(timeToUnlock, false, true, TimerFrequency.Seconds, true, false);
            }
            else {
                inactiveTimeLabel.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Same layout rule as SetToInactive, but with the inactive-locked panel and without the
        /// tap-to-unlock hint.
        /// </summary>
        public void SetToInactiveLocked(long timeToUnlock) {
            inactiveLockedGo.SetActive(true);
            readyToOpenGo.SetActive(false);
            readyToOpenState.SetActive(false);
            tapToUnlockPanel.SetActive(false);
            inactiveGo.SetActive(false);
            lockedGo.SetActive(false);
            SetActivitySpinnerActive(false);
            if (timeToUnlock > 0) {
                inactiveLockedTimeLabel.gameObject.SetActive(true);
                inactiveLockedTimeLabel.localizedText = TimerView.CreateTimeString(timeToUnlock, false, true, TimerFrequency.Seconds, true, false);
            }
            else {
                inactiveLockedTimeLabel.gameObject.SetActive(false);
            }
        }

        public void SetToReadyToOpen() {
            readyToOpenGo.SetActive(true);
            readyToOpenState.SetActive(true);
            tapToUnlockPanel.SetActive(false);
            inactiveGo.SetActive(false);
            lockedGo.SetActive(false);
            inactiveLockedGo.SetActive(false);
            SetActivitySpinnerActive(false);
        }

        /// <summary>
        /// The expiry callback is handed to lockedTimer, which counts down from timer.
        /// </summary>
        public void SetToLockedWithTimer(int timer, OnTimerExpiration OnTimerExpire) {
            lockedGo.SetActive(true);
            readyToOpenGo.SetActive(false);
            readyToOpenState.SetActive(false);
            tapToUnlockPanel.SetActive(false);
            inactiveGo.SetActive(false);
            inactiveLockedGo.SetActive(false);
            lockedTimer.SetTimer(timer, OnTimerExpire);
            SetActivitySpinnerActive(false);
        }

        public void PlayPresentNewAnimation() {
            StartCoroutine(PresentNewCoroutine());
        }

        /// <summary>
        /// Sequence: hide the state panels and block input, wait for the copy's image to load, grow
        /// it to the curve's starting scale, pause, fly it into the slot, then hide it, play
        /// particles and show the panels. Input is unlocked only after a short extra wait.
        /// </summary>
        private IEnumerator PresentNewCoroutine() {
            if (isPresentingNew) {
                yield break;
            }

            isPresentingNew = true;
            statesRoot.SetActive(false);
            inputService.SetInputState(false, InputStateFlags.Animation);
            // x and y come from the inspector, but z is the slot's own z, so the lerp below moves
            // only in that plane.
            var actualStartPosition = new Vector3(presentStartPosition.x, presentStartPosition.y, transform.position.z);
            var startScale = scaleCurve.Evaluate(0);
            
            presentNewImageView.transform.position = actualStartPosition;
            presentNewImageView.gameObject.SetActive(true);
            // Kept nearly invisible while the image is still loading.
            presentNewImageView.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);

            // Polls once per frame until the image view is neither dirty nor loading.
            while (presentNewImageView.isDirty || presentNewImageView.IsLoading()) {
                yield return null;
            }

            PlayAudio(newChestArriveSound);
            
            // Position is set again before the 0.2 second grow to scaleCurve(0).
            presentNewImageView.transform.position = actualStartPosition;
            presentNewImageView.transform.scaleTo(0.2f, startScale);
            
            yield return new WaitForSeconds(initialWait);

            // Progress is elapsed scaled time over moveDuration. For example, with moveDuration
            // 1.0, a frame 0.5 s in gives progress 0.5. speedCurve remaps that value, and the
            // result drives the lerp toward the slot, the heightCurve lift and the uniform scale.
            // The loop ends on the first frame at or past moveDuration, so the last drawn frame
            // may fall slightly short of progress 1.
            var startTime = Time.time;
            var currentTime = Time.time;
            while (currentTime - startTime < moveDuration) {
                var progress = (currentTime - startTime) / moveDuration;
                var actualProgress = speedCurve.Evaluate(progress);
                var scale = scaleCurve.Evaluate(actualProgress);
                var height = heightCurve.Evaluate(actualProgress);
                
                presentNewImageView.transform.position = Vector3.Lerp(actualStartPosition, transform.position, actualProgress) + new Vector3(0, height, 0);
                presentNewImageView.transform.localScale = new Vector3(scale, scale, scale);
                
                yield return null;
                currentTime = Time.time;
            }
            
            PlayAudio(newChestLandSound);
            
            presentNewImageView.gameObject.SetActive(false);
            
            PlayAppearanceAnimation();

            // The flag clears here, but input stays blocked for waitForInputUnlock more seconds
            // (0.2 by default).
            statesRoot.SetActive(true);
            isPresentingNew = false;
            yield return new WaitForSeconds(waitForInputUnlock);
            inputService.SetInputState(true, InputStateFlags.Animation);
        }
        
        public void PlayAppearanceAnimation() {
            appearanceParticles.gameObject.SetActive(true);
            appearanceParticles.GetComponent<ParticleSystem>().Play();
        }

        /// <summary>
        /// The spinner is optional, so a slot without one ignores this call.
        /// </summary>
        public void SetActivitySpinnerActive(bool active) {
            if (activitySpinner != null) {
                activitySpinner.SetActive(active);
            }
        }
    }
}

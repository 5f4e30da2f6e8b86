/*
 * Runs the on-screen gacha box and its reveal: it shows the box, fades it out on opening, presents
 * the unit or superpower reward, and then either waits for a collect tap or plays a currency
 * conversion for a duplicate. The mediator writes the public state (gacha_ids, currentGachaIndex,
 * numOwnedGachas, hasSufficientFunds, isOpeningInProgress) and calls Reset, ShowGachaBox, SetUnit
 * and OpenBoxCoroutine. Each reveal ends in EndBoxOpenCoroutine, which resets the view and shows
 * the box again. The box then clears isOpeningInProgress once it has scaled in, which returns the
 * screen to its idle state. Each sound's audio info is looked up once and kept in a static field.
 */
using strange.extensions.mediation.impl;
namespace RalveZa {
    using UnityEngine;
    using System.Collections;
    using System.Collections.Generic;
    using System;

    /// <summary>
    /// Box display and reveal sequence; the mediator supplies the data and decides when an opening
    /// starts.
    /// </summary>
    public class GachaItemRevealView : View {
        #region Injection

        [Inject]
        public ITravelTrailsService trailsService { get; set; }

        [Inject]
        public IAudioService audioService { get; set; }

        protected override void Awake() {
            base.Awake();
            // Drag is wired here, not through the mediator, so dragging turns the model container
            // whenever the view is awake, whether or not a reward is showing.
            inputDetectable.inputDragSignal.AddListener(OnDrag);
        }

        #endregion Injection

        /// <summary>
        /// Ids passed to audioService.GetAudioInfo; each one fills its matching static cache below
        /// on first use.
        /// </summary>
        private const int GACHA_OPENING_AUDIO_ID = -104703934;
        private const int GACHA_TAPPED_AUDIO_ID = -104703933;
        private const int GACHA_REVEAL_AUDIO_ID = -104703932;
        private const int GACHA_SPARKLE_AUDIO_ID = -104703931;
        private const int GACHA_COIN_AUDIO_ID = -104703930;

        /// <summary>
        /// Static, so the audio lookup is done once and shared by every instance of this view.
        /// </summary>
        private static AudioInfoVO openingAudioInfo;
        private static AudioInfoVO tappedAudioInfo;
        private static AudioInfoVO revealAudioInfo;
        private static AudioInfoVO sparkleAudioInfo;
        private static AudioInfoVO coinAudioInfo;

        /// <summary>
        /// Filled by the mediator with the browsable gacha ids; currentGachaIndex selects one, and
        /// gacha_colors is read at that same index for the box tint.
        /// </summary>
        public List<string> gacha_ids;
        public Color[] gacha_colors;

        /// <summary>
        /// Buy-button visibility is always changed through this parent rather than on buyButton
        /// directly.
        /// </summary>
        public GachaOpenView parentView;

        [Header("Reward item")]
        public LocalizedLabel unitNameLabel;
        public LocalizedLabel gachaNameLabel;
        public LocalizedLabel gachaDescriptionLabel;
        public GameObject alreadyOwnedMarker;
        public GameObject tapToRevealItem;

        [Header("Appearance")]
        public Animator animator;
        public InputDetectable inputDetectable;

        [Header("Box")]
        public Transform boxParent;
        public Animator boxAnimator;
        public Material boxSignMaterial;
        public Material boxMaterial;

        [Header("Modelscaler")]
        public UnitModelScalerView modelScalerView;

        [Header("Reveal")]
        public GameObject rewardRoot;
        public Animator rewardAnimator;
        public InputDetectable rewardCollectInputDetectable;

        [Header("Superpowers")]
        public SuperPowerCell[] superpowerCells;
        public ParticleSystem smileyParticles;
        public ParticleSystem burstParticles;
        public ParticleSystem currencyConvertParticles;

        [Header("Conversion")]
        public RewardView conversionReward;

        [Header("Purchase")]
        public BuyButtonView buyButton;
        public BasePresentableView buyButtonPresentable;

        [Header("Arrows")]
        public InputDetectable prevGacha;
        public InputDetectable nextGacha;
        public UITweener[] gachaMoveTweeners;

        public bool hasSufficientFunds;
        /// <summary>
        /// Copied from OpenBoxCoroutine's argument at the start of each reveal.
        /// </summary>
        private bool convertingToCurrency = false;

        /// <summary>
        /// Set by the mediator's count; ShowGachaBoxCoroutine reads it to replay the owned trigger
        /// after the box reappears.
        /// </summary>
        public int numOwnedGachas = 0;
        /// <summary>
        /// Kept in [0, gacha_ids.Count) by the mediator's wrap-around.
        /// </summary>
        public int currentGachaIndex = 0;

        /// <summary>
        /// Set by the mediator on box release. It is cleared at the end of ShowGachaBoxCoroutine,
        /// or by the mediator when a request fails, and taps are ignored while it is set.
        /// </summary>
        public bool isOpeningInProgress = false;

        /// <summary>
        /// Returns the view to idle. The mediator calls it when config is ready, and
        /// EndBoxOpenCoroutine calls it after each reveal.
        /// </summary>
        public void Reset() {
            parentView.SetBuyButtonsActive(true);

            unitNameLabel.gameObject.SetActive(false);
            alreadyOwnedMarker.SetActive(false);
            ResetBox();
            // The box stays hidden until ShowGachaBoxCoroutine reactivates it after its 0.5 s
            // wait.
            boxParent.gameObject.SetActive(false);
            tapToRevealItem.SetActive(false);
            burstParticles.Stop();

            modelScalerView.Reset();
            modelScalerView.containerParent.localRotation = Quaternion.identity;
            ClearSuperPowers();

            // Restores the sign tint that OpenBoxCoroutine drops to zero alpha during a reveal.
            boxSignMaterial.SetColor("_TintColor", Color.white);
            // Unlike the mediator, this indexes gacha_colors without a bounds check.
            boxMaterial.SetColor("_Color", gacha_colors[currentGachaIndex]);
            conversionReward.gameObject.SetActive(false);
        }

        /// <summary>
        /// The mediator calls this before filling cells in response order, so no cell from an
        /// earlier opening is left showing.
        /// </summary>
        public void ClearSuperPowers() {
            if (rewardRoot != null) {
                rewardRoot.gameObject.SetActive(false);
            }

            foreach (SuperPowerCell cell in superpowerCells) {
                cell.gameObject.SetActive(false);
            }
        }

        private void SetDragRotationActive(bool active) {
        }

        public void ShowGachaBox() {
            StartCoroutine(ShowGachaBoxCoroutine());
        }

        public void SetArrowVisibility(bool visible) {
            nextGacha.gameObject.SetActive(visible);
            prevGacha.gameObject.SetActive(visible);
        }

        /// <summary>
        /// Fills the shared cache on first use; later calls return the stored value even if the id
        /// differs.
        /// </summary>
        private AudioInfoVO GetCachedAudioInfo(ref AudioInfoVO cachedInfo, int audioId) {
            if (cachedInfo == null) {
                cachedInfo = audioService.GetAudioInfo(audioId);
            }
            return cachedInfo;
        }

        /// <summary>
        /// Timeline: at 0 s the sound, Open crossfade and particles start; at 0.5 s the box appears
        /// and grows over 0.2 s; at 0.7 s the owned trigger fires and taps are allowed again.
        /// </summary>
        private IEnumerator ShowGachaBoxCoroutine() {
            ResetBox();
            audioService.PlayFX(GetCachedAudioInfo(ref openingAudioInfo, GACHA_OPENING_AUDIO_ID), 1f);
            animator.CrossFade("Open", 0.2f);
            smileyParticles.Play();
            yield return new WaitForSeconds(0.5f);
            boxParent.gameObject.SetActive(true);

            // X and Y start at 0 while Z stays 1, and scaleTo grows it to Vector3.one over 0.2 s,
            // matching the wait below.
            boxParent.transform.localScale = new Vector3(0f, 0f, 1f);
            boxParent.transform.scaleTo(0.2f, Vector3.one);

            yield return new WaitForSeconds(0.2f);

            // The owned trigger is set again here because ResetBox and the open animation run
            // after the count was taken.
            if(numOwnedGachas != 0) {
                boxAnimator.SetTrigger("gacha-owned");
            }
            // Clearing the flag only after the box has scaled in keeps taps blocked until it is
            // fully shown.
            isOpeningInProgress = false;
        }

        /// <summary>
        /// Makes every material under the box opaque white again, undoing FadeOutMaterials.
        /// </summary>
        private void ResetBox() {
            Material[] materials = MaterialUtil.GetAllMaterials(boxParent.gameObject, false);

            foreach (Material material in materials) {
                material.SetColor("_Color", new Color(1f, 1f, 1f, 1f));
            }
        }

        private void FadeOutBox() {
            Material[] materials = MaterialUtil.GetAllMaterials(boxParent.gameObject, false);

            StartCoroutine(FadeOutMaterials(materials));
        }

        private IEnumerator FadeOutMaterials(Material[] materials) {
            float startTime = Time.time;
            float duration = 0.2f;
            float currentTime = startTime;
            // Alpha falls linearly from 1 to 0 over 0.2 s; the final loop sets exactly 0 because
            // the last frame may end short of it.
            while (currentTime < startTime + duration) {
                // For example, 0.05 s after the start, alpha = 1 - 0.05 / 0.2 = 0.75.
                float alpha = 1f - (currentTime - startTime)/duration;
                foreach (Material material in materials) {
                    Color newColor = new Color(1f, 1f, 1f, alpha);
                    material.SetColor("_Color", newColor);
                }
                yield return null;
                currentTime = Time.time;
            }
            foreach (Material material in materials) {
                material.SetColor("_Color", new Color(1f, 1f, 1f, 0f));
            }
            // The box is deactivated once faded; ShowGachaBoxCoroutine activates it again and
            // calls ResetBox to restore opacity.
            boxParent.gameObject.SetActive(false);
        }

        public void PlayBoxPressedSound() {
            audioService.PlayFX(GetCachedAudioInfo(ref tappedAudioInfo, GACHA_TAPPED_AUDIO_ID), 1f);
        }

        /// <summary>
        /// Each drag event adds to the Y Euler angle with the sign flipped, so drag.x of 10 turns
        /// the model by -10 degrees.
        /// </summary>
        private void OnDrag(InputDetectable input, Vector2 drag) {
            float inverse = -1f;
            modelScalerView.containerParent.localEulerAngles = modelScalerView.containerParent.localEulerAngles +
                new Vector3(0f, drag.x * inverse, 0f);
        }

        public IEnumerator OpenBoxCoroutine(bool convertToCurrency, Action OnUpdateCount) {
            convertingToCurrency = convertToCurrency;
            // Waits for the box animator to reach its "release" state, which the release trigger
            // leads to; with no release this never ends.
            while (!boxAnimator.GetCurrentAnimatorStateInfo(0).IsName("release")) {
                yield return null;
            }

            // Hides the box's count sign for the rest of the reveal.
            boxSignMaterial.SetColor("_TintColor", new Color(1f, 1f, 1f, 0f));
            audioService.PlayFX(GetCachedAudioInfo(ref revealAudioInfo, GACHA_REVEAL_AUDIO_ID), 1f);
            SetDragRotationActive(true);
            FadeOutBox();

            // rewardRoot and rewardAnimator are optional; the reward panel is shown only when it
            // is assigned.
            if (rewardRoot != null) {
                rewardRoot.gameObject.SetActive(true);
                rewardAnimator.SetTrigger("show");
            }

            // The name label shows only when SetUnit has loaded a model; the mediator hides it for
            // superpowers.
            if (modelScalerView.HasUnit()) {
                unitNameLabel.gameObject.SetActive(true);
            }

            modelScalerView.containerParent.scaleTo(0.2f, new Vector3(1.2f, 1.2f, 1.2f));
            audioService.PlayFX(GetCachedAudioInfo(ref sparkleAudioInfo, GACHA_SPARKLE_AUDIO_ID), 1f);
            modelScalerView.PlayPurchaseAnimation();
            burstParticles.Play();

            // Runs right after the reveal starts and before either branch below, so the mediator
            // re-enables back and recounts boxes even while a duplicate sequence is still playing.
            if(OnUpdateCount != null) {
                OnUpdateCount();
            }
            tapToRevealItem.SetActive(false);

            // Duplicates play out automatically and end the opening after about 4.3 s of waits;
            // new items wait for the player to tap to collect.
            if (convertingToCurrency) {
                // The collect input is hidden so a duplicate can't be dismissed before its
                // conversion finishes.
                rewardCollectInputDetectable.gameObject.SetActive(false);
                alreadyOwnedMarker.SetActive(true);

                yield return new WaitForSeconds(2f);
                currencyConvertParticles.Play();
                audioService.PlayFX(GetCachedAudioInfo(ref coinAudioInfo, GACHA_COIN_AUDIO_ID), 1f);
                modelScalerView.containerParent.scaleTo(0.1f, Vector3.zero);

                yield return new WaitForSeconds(0.3f);

                modelScalerView.Reset();
                alreadyOwnedMarker.SetActive(false);
                conversionReward.gameObject.SetActive(true);

                yield return new WaitForSeconds(1f);
                // The currency trail starts from the conversion reward's object before that object
                // is hidden.
                trailsService.PlayProfileTrail(conversionReward.gameObject, TrailType.SoftCurrency);
                conversionReward.gameObject.SetActive(false);

                yield return new WaitForSeconds(1f);
                // Ends the opening the same way a collect tap does; null stands in for the input
                // because no click triggered it.
                OnEndBoxOpen(null);
            } else if (rewardCollectInputDetectable != null) {
                rewardCollectInputDetectable.gameObject.SetActive(true);
            }
        }

        public void OnEndBoxOpen(InputDetectable input) {
            StartCoroutine(EndBoxOpenCoroutine());
        }

        /// <summary>
        /// The 0.6 s wait for the hide animation is only taken when rewardAnimator is assigned.
        /// After it, Reset and ShowGachaBox bring the box back, and that later clears
        /// isOpeningInProgress.
        /// </summary>
        private IEnumerator EndBoxOpenCoroutine() {
            // Throws if rewardCollectInputDetectable is unassigned, even though the mediator
            // treats it as optional.
            rewardCollectInputDetectable.gameObject.SetActive(false);
            modelScalerView.containerParent.scaleTo(0.1f, Vector3.zero);
            if (rewardAnimator != null) {
                rewardAnimator.SetTrigger("hide");
                yield return new WaitForSeconds(0.6f);
            }
            modelScalerView.Reset();
            SetDragRotationActive(false);
            Reset();
            SetArrowVisibility(true);
            ShowGachaBox();
            yield return null;
        }

        /// <summary>
        /// The pair's key is the model and its value is the display name, which is upper-cased with
        /// the invariant culture.
        /// </summary>
        public void SetUnit(KeyValuePair<UnitModel, string> unitInfo) {
            unitNameLabel.SetLabel(unitInfo.Value.ToUpperInvariant());
            modelScalerView.Init(unitInfo, default(Color), false, false);
            // Starts at zero scale so the reveal's scaleTo grows the model from nothing.
            modelScalerView.containerParent.localScale = Vector3.zero;
        }
    }
}

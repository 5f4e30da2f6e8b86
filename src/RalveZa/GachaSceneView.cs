/*
 * Runs the gacha reveal scene. It picks which chest and planet child objects are visible, plays
 * intro and outro states on the main animator, plays named sound effects through the injected
 * audio service, and triggers the landing, opening and card-spawn effects. SetChestId must run
 * before OpenChest and AnimateCardAppearance, because it caches the chosen chest's Animator. Both
 * methods then look up that chest's GachaSceneChestView to play its particles.
 */
using UnityEngine;
namespace RalveZa {
    public class GachaSceneView : strange.extensions.mediation.impl.View {
        public Animator mainAnimator;
        public ParticleSystem chestLandingParticles;
        public GameObject chestLandingCracks;
        public MatchCameraNoiseShake cameraShaker;
        
        public GameObject chestParent;
        public GameObject planetParent;
        public GameObject cardEffectParent = null;
        
        private Animator chestAnimator;
        
        [Inject]
        public IAudioService audioService { get; set; }

        /// <summary>
        /// With hideAll set, no "default" fallback is chosen, so every chest child ends up inactive
        /// unless one is named exactly like the id. The landing cracks from an earlier reveal are
        /// hidden again.
        /// </summary>
        public void Init() {
            ActivateChildById(chestParent, string.Empty, true);
            chestLandingCracks.SetActive(false);
        }

        /// <summary>
        /// Each PlaySFX method looks up its fixed audio key at call time and plays it once as an
        /// effect.
        /// </summary>
        public void PlaySFX_Portal() {
            audioService.PlayFX(audioService.GetAudioInfo("ui_gacha_portal"));
        }
        
        public void PlaySFX_Descent_Default() {
            audioService.PlayFX(audioService.GetAudioInfo("ui_gacha_descent_default"));
        }

        public void PlaySFX_Descent_SupplyDrop() {
            audioService.PlayFX(audioService.GetAudioInfo("ui_gacha_descent_supplydrop"));
        }

        public void PlaySFX_Impact() {
            audioService.PlayFX(audioService.GetAudioInfo("ui_gacha_impact"));
        }

        public void PlaySFX_OpenChest() {
            audioService.PlayFX(audioService.GetAudioInfo("ui_gacha_openchest"));
        }

        public void PlaySFX_CardSpawn() {
            audioService.PlayFX(audioService.GetAudioInfo("ui_gacha_cardspawn"));
        }

        public void PlaySFX_OutroSwoop() {
            audioService.PlayFX(audioService.GetAudioInfo("ui_gacha_outroswoop"));
        }

        public void PlaySFX_Particle() {
            audioService.PlayFX(audioService.GetAudioInfo("ui_gacha_particle"));
        }

        public void PlaySFX_StartEpic() {
            audioService.PlayFX(audioService.GetAudioInfo("ui_gacha_startepic"));
        }

        public void PlaySFX_Ambience() {
            audioService.PlayFX(audioService.GetAudioInfo("ui_gacha_ambience"));
        }

        /// <summary>
        /// Any id that contains "supply_drop" anywhere picks the supply-drop intro. Layer 0 with
        /// normalized time 0 restarts the state from its first frame even if it is already playing.
        /// </summary>
        public void PlayIntro(string chestId) {
            if (chestId.Contains("supply_drop")) {
                mainAnimator.Play("gacha_supply_drop_intro", 0, 0);
            }
            else {
                mainAnimator.Play("gacha_scene_intro", 0, 0);
            }
        }

        public void PlayOutro() {
            mainAnimator.Play("gacha_scene_outro", 0, 0);
        }
        
        /// <summary>
        /// If no child has this name, the "default" child is shown instead. If neither exists,
        /// chestAnimator keeps whatever it held before.
        /// </summary>
        public void SetChestId(string chestId) {
            var obj = ActivateChildById(chestParent, chestId);
            if (obj != null) {
                chestAnimator = obj.GetComponent<Animator>();
            }
        }
        
        public void SetTierId(string tierId) {
            ActivateChildById(planetParent, tierId);   
        }

        /// <summary>
        /// Does nothing until SetChestId has cached a chest animator.
        /// </summary>
        public void OpenChest() {
            if (chestAnimator != null) {
                chestAnimator.Play("open", 0, 0);
                var chestParticles = chestAnimator.gameObject.GetComponent<GachaSceneChestView>();
                if (chestParticles != null) {
                    chestParticles.PlayOpenParticles();
                }
            }
        }

        /// <summary>
        /// The cracks stay visible until Init hides them again.
        /// </summary>
        public void PlayChestLandParticles() {
            chestLandingParticles.Play();
            chestLandingCracks.SetActive(true);
        }

        public void ShakeCamera() {
            if (cameraShaker != null) {
                cameraShaker.DoShake(.75f, 15, 5f, 2.5f, 2);
            }
        }

        /// <summary>
        /// Requires chestAnimator to be set by SetChestId, since it is read here without a null
        /// check.
        /// </summary>
        public void AnimateCardAppearance() {
            mainAnimator.Play("chest_spawn", 0, 0);
            var chestParticles = chestAnimator.gameObject.GetComponent<GachaSceneChestView>();
            if (chestParticles != null) {
                chestParticles.PlayCardSpawnParticles();
            }
        }

        public GameObject GetCardEffectParent() {
            return cardEffectParent;
        }

        /// <summary>
        /// Deactivates every child first, then shows the child whose name equals id, or else the
        /// child named "default". It returns the shown object, or null if neither exists. When
        /// several children share a matching name, the last one in order wins.
        /// </summary>
        private GameObject ActivateChildById(GameObject parent, string id, bool hideAll = false) {
            GameObject child = null;
            GameObject defaultChild = null;
            foreach (Transform t in parent.transform.GetChildren()) {
                t.gameObject.SetActive(false);
                if (t.name == id) {
                    child = t.gameObject;
                }
                else if (t.name == "default" && !hideAll) {
                    defaultChild = t.gameObject;
                }
            }

            if (child != null) {
                child.SetActive(true);
                return child;
            }

            if (defaultChild != null) {
                defaultChild.SetActive(true);
                return defaultChild;
            }
            
            return null;
        }
    }
}

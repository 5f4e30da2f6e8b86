/*
 * Shows attack-preview feedback above a unit: kill-shot, effective-shot and can-counter animators,
 * a row of trait sprites, and timed shield-break, evade and regenerate effects. ShowPreviewIcons
 * and HidePreviewIcons set isVisible, and Update uses it to turn the object toward the match
 * camera. The shield effects share one coroutine handle, so starting one stops whichever is
 * running.
 */
using System.Collections;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
    public class UnitAttackPreviewIconsOnSelectionView : View
    {
        [Inject]
        public IMatchCameraService matchCameraService { get; set; }

        public TurboAnimatorWrapper killShotAnimator;
        public TurboAnimatorWrapper effectiveShotAnimator;
        public TurboAnimatorWrapper canCounterAnimator;
        
        public float shieldBreakDuration;
        public GameObject shieldBreakIcon;
        public ParticleSystem shieldParticles;

        public GameObject evadeIcon;
        public ParticleSystem evadeParticles;

        public GameObject shieldRegenerateIcon;
        public ParticleSystem shieldRegenerateParticles;

        public UIGrid traitGrid;

        private bool isVisible;

        private Coroutine shieldCoroutine;

        private void OnEnable()
        {
            // Each animator is jumped to the end of its hidden clip and deactivated, so every
            // enable starts with nothing shown.
            killShotAnimator.Play("hidden", 0, 1);
            effectiveShotAnimator.Play("hidden", 0, 1);
            canCounterAnimator.Play("hidden", 0, 1);
            
            killShotAnimator.gameObject.SetActive(false);
            effectiveShotAnimator.gameObject.SetActive(false);
            canCounterAnimator.gameObject.SetActive(false);

            if (shieldBreakIcon != null)
            {
                shieldBreakIcon.SetActive(false);
            }

            if (evadeIcon != null)
            {
                evadeIcon.SetActive(false);
            }

            HideTraitSprites();
        }

        public void ShowPreviewIcons(bool isKillShot, bool isEffectiveShot, bool canCounter = false, int numGoodTraits = 0, int numBadTraits = 0)
        {
            // While inactive, the call changes neither the icons nor isVisible.
            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            killShotAnimator.gameObject.SetActive(isKillShot);
            // The kill shot takes priority. Example: isKillShot and isEffectiveShot both true
            // shows only the kill-shot icon, and the counter icon is suppressed as well.
            effectiveShotAnimator.gameObject.SetActive(!isKillShot && isEffectiveShot);
            canCounterAnimator.gameObject.SetActive(!isKillShot && canCounter);

            // The animator parameter is set only on the icons that were just activated.
            if (killShotAnimator.gameObject.activeInHierarchy)
            {
                killShotAnimator.SetBool("is_visible", true);
            }

            if (effectiveShotAnimator.gameObject.activeInHierarchy)
            {
                effectiveShotAnimator.SetBool("is_visible", true);
            }

            if (canCounterAnimator.gameObject.activeInHierarchy)
            {
                canCounterAnimator.SetBool("is_visible", true);
            }

            SetTraitStatus(numGoodTraits, numBadTraits);

            // isVisible uses the raw flags, so a suppressed effective shot still counts as
            // visible.
            isVisible = isKillShot || isEffectiveShot || canCounter || numGoodTraits+numBadTraits > 0;
        }

        private void HideTraitSprites()
        {
            // The current children of the grid are read on every call.
            Transform[] traitSprites = traitGrid.transform.GetChildren();
            foreach (Transform sprite in traitSprites)
            {
                sprite.gameObject.SetActive(false);
            }
        }

        private void SetTraitStatus(int numGoodTraits, int numBadTraits)
        {
            HideTraitSprites();

            int index = 0;
            // Bad traits fill the first slots and good traits follow. Example: 2 good and 1 bad
            // gives child 0 red and flipped, and children 1 and 2 green. The total must not exceed
            // the grid's child count, or the index goes out of range.
            for (int i = 0; i < numBadTraits; i++)
            {
                SetTraitSprite(index++, false);
            }

            for (int i = 0; i < numGoodTraits; i++)
            {
                SetTraitSprite(index++, true);
            }
        }

        private void SetTraitSprite(int index, bool good)
        {
            Transform[] traitSprites = traitGrid.transform.GetChildren();
            // Each grid child must carry a UISprite.
            UISprite sprite = traitSprites[index].GetComponent<UISprite>();
            sprite.gameObject.SetActive(true);
            if (good)
            {
                sprite.color = Color.green;
                sprite.flip = UIBasicSprite.Flip.Nothing;
            }
            else
            {
                sprite.color = Color.red;
                sprite.flip = UIBasicSprite.Flip.Horizontally;
            }
        }

        public void ShowShieldBreak(bool isEvade)
        {
            // Shield break and regenerate share this handle, so starting either one cancels the
            // previous run.
            if (shieldCoroutine != null)
            {
                StopCoroutine(shieldCoroutine);
            }

            shieldCoroutine = StartCoroutine(ShieldBreakCoroutine(isEvade));
        }

        private IEnumerator ShieldBreakCoroutine(bool isEvade)
        {
            // The evade flag picks the evade icon and particles; otherwise the shield-break pair
            // is used.
            var rootObject = isEvade ? evadeIcon : shieldBreakIcon;
            var particles = isEvade ? evadeParticles : shieldParticles;
           
            if (rootObject!=null && particles!=null)
            {
                rootObject.SetActive(true);

                particles.Play();

                // Both the icon and the particles must be set, or nothing is shown but the
                // coroutine still finishes.
                yield return new WaitForSeconds(shieldBreakDuration);

                // The icon is hidden after shieldBreakDuration seconds.
                rootObject.SetActive(false);

            }

            yield return null;
        }

        public void ShowShieldRegenerating()
        {
            if (shieldCoroutine != null)
            {
                StopCoroutine(shieldCoroutine);
            }
            shieldCoroutine = StartCoroutine(ShieldRegenerateCoroutine());
        }

        private IEnumerator ShieldRegenerateCoroutine()
        {
            // Unlike the break coroutine, this one expects the icon and the particles to be
            // assigned.
            shieldRegenerateIcon.SetActive(true);
            shieldRegenerateParticles.Play();
            // Uses the same duration as the shield break.
            yield return new WaitForSeconds(shieldBreakDuration);
            shieldRegenerateIcon.SetActive(false);
        }

        public void HidePreviewIcons()
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            
            // Turns off the icons and traits and clears isVisible, which stops the camera facing
            // in Update.
            killShotAnimator.gameObject.SetActive(false);
            effectiveShotAnimator.gameObject.SetActive(false);
            canCounterAnimator.gameObject.SetActive(false);

            if (shieldBreakIcon != null)
            {
                shieldBreakIcon.SetActive(false);
            }

            if (evadeIcon != null)
            {
                evadeIcon.SetActive(false);
            }

            HideTraitSprites();

            isVisible = false;
        }

        void Update()
        {
            if (isVisible)
            {
                // The camera is only looked up while icons are visible.
                var camPos = matchCameraService.matchCamera.transform.position;
                camPos.x = transform.position.x; // Only rotate the Y axis, else it will always look below and between the camera focus and the actual camera
                camPos.z = Mathf.Min(transform.position.z - 4, camPos.z); // always face backwards so we can see the icons
                // Example: the object at z 10 and the camera at z 20 give a target z of min(6, 20)
                // = 6, at the camera's height.
                transform.LookAt(camPos);
            }
        }
    }
}

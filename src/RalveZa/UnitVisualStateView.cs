/*
 * Drives a unit's in-match visual feedback on its mesh parts. This covers animator bools and
 * triggers for selection, hits, hologram and death; an outline shader with a fading rim alpha; a
 * scale pulse tween sized from the bounding box; and a scale bounce on selection. Init must run
 * first: it stores the model, the parts from the prefab's visual settings and the transform to
 * animate, and it sets up shadows. Each outline change stops the rim fades tracked in
 * fadeRimRoutines before starting new ones, so the latest on or off request wins. The death
 * coroutine triggers destruction, follows the first part's animator, fades the drop shadow, then
 * hides the meshes.
 */
using strange.extensions.mediation.impl;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

namespace RalveZa
{
    public class UnitVisualStateView : View
    {

        /// <summary>
        /// Overwritten in Init with the UnitView on the same GameObject.
        /// </summary>
        public UnitView unitView;

        // These are per-view but came from the prefab/settings
        private List<UnitVisualPartInfo> visualParts;

        public UnitModel unitModel { get; private set; }
        private bool isInAura;

        /// <summary>
        /// Added to 1 to form the scale, so a curve value of 0 means normal size and 0.2 means 1.2.
        /// </summary>
        public AnimationCurve selectedScaleCurve;
        public float selectAnimDuration = 0.5f; // Start and End both
        /// <summary>
        /// Time after a timed SetHighlightScale call before the outline switches itself off.
        /// </summary>
        public float outlinePulseDuration = 0.75f;
        public float outlineFadeDuration = 0.5f;

        /// <summary>
        /// Friendly pulses use a tween duration of 1/speed, e.g. 1.5 gives about 0.67s; enemy
        /// pulses use 1s.
        /// </summary>
        public float friendlyPulseSpeed = 1.5f;
        public TweenScale scaleTweener;

        /// <summary>
        /// Bounding-box sizes between x and y map inversely onto scaleRange in SetHighlightScale.
        /// </summary>
        public Vector2 heightRange;
        public Vector2 scaleRange;

        /// <summary>
        /// The prefab settings transform. While it is null, both the highlight and the selection
        /// bounce do nothing.
        /// </summary>
        private Transform transformToAnimate;

        [Inject]
        public IShaderLibraryService shaderLibrary { get; set; }

        public Color localUnitOutlineColor;
        public Color enemyUnitOutlineColor;
        /// <summary>
        /// Rim fades currently running, kept so SetOutlineShader can stop them before starting new
        /// ones.
        /// </summary>
        private List<IEnumerator> fadeRimRoutines = new List<IEnumerator>();

        public void Init(UnitModel unitModel, UnitPrefabSettings prefabSettings)
        {
            unitView = GetComponent<UnitView>();
            this.unitModel = unitModel;

            UnitVisualSettingsVO visualSettings = prefabSettings.visualSettings;
            visualParts = visualSettings.visualParts;
            transformToAnimate = prefabSettings.transform;

            // When the prefab has dedicated shadow meshes, the visual parts stop casting shadows,
            // so the shadow comes only from those meshes. Every part's transform needs a Renderer.
            bool visualsHaveShadowMeshes = visualSettings.shadowMeshRenderers.Count > 0;

            foreach (UnitVisualPartInfo visualPartInfo in visualParts)
            {
                Renderer renderer = visualPartInfo.transform.GetComponent <Renderer>();
                renderer.castShadows = !visualsHaveShadowMeshes;
                renderer.receiveShadows = true;

            }
        }

        public void OnPlayerSelectedTile(TileModel selectedTile)
        {
            // True only when the tile holds exactly this unit's model; a null tile or an empty
            // tile deselects.
            bool isSelected = selectedTile != null && selectedTile.unit != null && this.unitModel == selectedTile.unit;

            foreach (UnitVisualPartInfo visualPartInfo in visualParts)
            {
                if (visualPartInfo.animator != null)
                {
                    // Every unit receives every selection, so this also clears is_selected on
                    // units that are not the selected one.
                    visualPartInfo.animator.SetBool("is_selected", isSelected);
                }
                else
                {
                    Logger.Error ("visualPartInfo.animator != null");
                }
            }

            if(isSelected)
            {
                PlaySelectedAnim();
            }
        }

        public void SetHighlightScale(bool active, bool isEnemy = true, bool useDuration = false)
        {
            // Without an animated transform, not even the outline shader changes.
            if (transformToAnimate == null) return;

            SetOutlineShader(active, isEnemy);

            if (unitView != null)
            {
                //adjust the max/min outline scaling based on unit chosen, bigger unit is smalller border, smaller unit is bigger border
                Bounds boundingBox = unitView.prefabSettings.visualSettings.boundingBox;
                float biggestBounds = Mathf.Max(boundingBox.max.y - boundingBox.min.y, boundingBox.max.x - boundingBox.min.x);
                // Uses the larger of height and width. Example: heightRange (1,3), scaleRange
                // (1.05,1.2) and an extent of 2 give a fraction of 0.5 and a scale of 1.125.
                // Extents of 3 or more give 1.05, and extents of 1 or less give 1.2.
                float fraction = Mathf.Clamp01((biggestBounds - heightRange.x) / (heightRange.y - heightRange.x));
                float newscale = scaleRange.x + (1 - fraction) * (scaleRange.y - scaleRange.x);
                scaleTweener.to = new Vector3(newscale, newscale, newscale);
            }
            scaleTweener.enabled = active;

            if (!active)
            {
                // Turning off snaps the scale back to 1 instead of leaving it at the tween's last
                // value.
                scaleTweener.transform.localScale = Vector3.one;
            }
            else
            {
                // Restarts the pulse from its beginning on each activation.
                scaleTweener.tweenFactor = 0.0f;
                scaleTweener.duration = isEnemy ? 1.0f : 1.0f/friendlyPulseSpeed;
            }

            // These timers are not cancelled by later calls; each one switches the outline off
            // when it expires.
            if(useDuration)
                StartCoroutine(WaitThenDeactivateOutline());
        }

        IEnumerator WaitThenDeactivateOutline()
        {
            yield return new WaitForSeconds(outlinePulseDuration);

            // The switch-off call passes useDuration false, so it does not start another timer.
            SetHighlightScale(false, false, false);
        }

        void SetOutlineShader(bool enabled, bool isEnemy = true)
        {
            // A missing GFX_SIMPLE preference counts as 0.
            int gfxSimpleValue = 0;
            bool gfxSimpleExists = PlayerPrefs.HasKey (PlayerPrefsInt.GFX_SIMPLE.key);
            if (gfxSimpleExists) {
                gfxSimpleValue = PlayerPrefs.GetInt (PlayerPrefsInt.GFX_SIMPLE.key);
            }

            // Only enabling is skipped under simple graphics; disabling still runs, so an existing
            // outline can always be removed.
            if (GameProperties.skipOutlinesIfSimpleGfx && gfxSimpleValue == 1 && enabled) {
                return;
            }
            Shader outlineShader = shaderLibrary.GetShader("SuperSenso/Senso_Units_Outline");
            Shader normalShader = shaderLibrary.GetShader("SuperSenso/Senso_Units");

            // A fade-out still running would swap in the normal shader when it ends and undo a
            // newer enable, so all tracked fades are stopped first.
            foreach (IEnumerator fadeRoutine in fadeRimRoutines)
            {
                if (fadeRoutine != null)
                {
                    StopCoroutine(fadeRoutine);
                }
            }
            fadeRimRoutines.Clear();

            foreach (UnitVisualPartInfo visualPartInfo in visualParts)
            {
                if (enabled)
                {
                    // On enable the outline shader is applied at once. On disable it stays until
                    // the fade-out finishes and FadeRim swaps in the normal shader.
                    visualPartInfo.material.shader = outlineShader;
                    if (!isEnemy)
                    {
                        visualPartInfo.material.SetColor("_FixRimColor", localUnitOutlineColor);
                    }
                    else
                    {
                        visualPartInfo.material.SetColor("_FixRimColor", enemyUnitOutlineColor);
                    }

                    IEnumerator fadeRoutine = FadeRim(visualPartInfo.material, outlineFadeDuration, true);
                    StartCoroutine(fadeRoutine);
                    fadeRimRoutines.Add(fadeRoutine);
                }
                else
                {
                    // Keep normal shader for fade
                    IEnumerator fadeRoutine = FadeRim(visualPartInfo.material, outlineFadeDuration, false, normalShader);
                    StartCoroutine(fadeRoutine);
                    fadeRimRoutines.Add(fadeRoutine);
                }
            }
        }
        /// <summary>
        /// Linearly moves _FixRimAlpha between 0 and 1 using Time.time. Example: fading in over
        /// 0.5s, 0.25s in gives 0.5. With zero duration only the start value is written before the
        /// optional shader swap.
        /// </summary>
        private IEnumerator FadeRim(Material material, float duration, bool fadeIn, Shader shaderToEnd = null)
        {
            float startValue = fadeIn ? 0f : 1f;
            float endValue = fadeIn ? 1f : 0f;

            material.SetFloat("_FixRimAlpha", startValue);

            float startTime = Time.time;
            float currentTime = startTime;
            while (currentTime < startTime + duration)
            {
                float proportion = (currentTime - startTime)/duration;
                float value = startValue + proportion * (endValue - startValue);

                material.SetFloat("_FixRimAlpha", value);

                // Waits one frame between alpha updates.
                yield return null;

                currentTime = Time.time;
            }

            if (shaderToEnd != null)
            {
                material.shader = shaderToEnd;
            }
        }

        public void PlaySelectedAnim()
        {
            StartCoroutine(PlayUnitSelectedAnim());
        }

        private IEnumerator PlayUnitSelectedAnim()
        {
            if (transformToAnimate == null)
            {
                yield break;
            }

            float elapsed = 0f;

            while (elapsed <= selectAnimDuration)
            {
                // u runs from 0 to 1; elapsed grows after the yield, so the first frame samples
                // the curve at 0.
                float u = elapsed / selectAnimDuration;

                float curveU = selectedScaleCurve.Evaluate(u);

                transformToAnimate.localScale = new Vector3(curveU, curveU, curveU) + Vector3.one;

                yield return null;

                elapsed += Time.deltaTime;
            }

            // The scale returns to exactly 1 whatever the curve's last sampled value was.
            transformToAnimate.localScale = Vector3.one;
        }

        public void OnUnitDamaged(int uid, int newHealth)
        {
            // The damage signal reaches every unit, so units other than the damaged one return
            // here.
            if (unitModel.uid != uid) {
                return;
            }

            foreach (UnitVisualPartInfo visualPartInfo in visualParts)
            {
                if (visualPartInfo.animator != null)
                {
                    // Plays on layer 0 from normalized time 0, restarting the hit highlight even
                    // if it is already playing.
                    visualPartInfo.animator.Play("highlight_hit", 0, 0);
                }
                else
                {
                    Logger.Error ("visualPartInfo.animator != null");
                }
            }
                
        }

        public void OnPlayerTurnStarted(BattleFlowBlackboard battleFlowBlackboard)
        {
            foreach (UnitVisualPartInfo visualPartInfo in visualParts)
            {
                if (visualPartInfo.animator != null)
                {
                    // A player's turn starting clears the selection look on every part.
                    visualPartInfo.animator.SetBool("is_selected", false);
                }
                else
                {
                    Logger.Error ("visualPartInfo.animator != null");
                }
            }
        }

        public void OnPlayerTurnEnded(PlayerStateModel playerState)
        {
            foreach (UnitVisualPartInfo visualPartInfo in visualParts)
            {
                if (visualPartInfo.animator != null)
                {
                    // A turn ending clears the selection look on every part, the same as a turn
                    // start.
                    visualPartInfo.animator.SetBool("is_selected", false);
                }
                else
                {
                    Logger.Error ("visualPartInfo.animator != null");
                }
            }
        }

        public void SetHologramState(bool active)
        {
            foreach (UnitVisualPartInfo visualPartInfo in visualParts)
            {
                if (visualPartInfo.animator != null)
                {
                    visualPartInfo.animator.SetBool("is_hologram", active);
                }
                else
                {
                    Logger.Error ("visualPartInfo.animator != null");
                }
            }
        }

        public IEnumerator DeathFadeOutCoroutine(GameObject dropShadow=null, float speed = 1.0f)
        {
            // A unit with no parts skips the whole death sequence.
            if (visualParts.Count == 0) yield break;

            // Loot is hidden at once, with no death animation.
            if (unitModel.isLoot)
            {
                foreach (UnitVisualPartInfo visualPartInfo in visualParts)
                {
                    if (visualPartInfo.transform != null)
                    {
                        visualPartInfo.transform.GetComponent<Renderer>().enabled = false;
                    }
                    else
                    {
                        Logger.Error ("visualPartInfo.transform != null");
                    }
                }
                yield break;
            }

            // Every part gets the destroy trigger, but only the first part's animator is watched
            // for completion.
            foreach (UnitVisualPartInfo visualPartInfo in visualParts)
            {
                if (visualPartInfo.animator != null)
                {
                    visualPartInfo.animator.SetTrigger("on_destroyed");
                }
                else
                {
                    Logger.Error ("visualPartInfo.animator != null");
                }
            }

            UnitVisualPartInfo visualPart = visualParts[0];
            bool speedSet = false;
            // Checked each frame. The speed is applied once, on entering the destroyed state, and
            // the loop ends past 95% of it. Until then the drop shadow's transparency follows the
            // current state's normalized time.
            while (visualPart.animator != null)
            {
                AnimatorStateInfo stateInfo = visualPart.animator.GetCurrentAnimatorStateInfo(0);
                if (stateInfo.IsName("destroyed") && speedSet == false)
                {
                    // The wrapper exposes the underlying Unity Animator, whose speed scales the
                    // destroyed clip.
                    visualPart.animator.animator.speed = speed;
                    speedSet = true;
                }
                if (stateInfo.IsName("destroyed")
                    && stateInfo.normalizedTime > 0.95f)
                {
                    break;
                }

                if (unitView != null)
                {
                    unitView.SetDropShadowTransparancy(1f - stateInfo.normalizedTime);
                }
                yield return null;
            }
            if (visualPart.animator != null)
            {
                // Speed goes back to 1 so any later playback on this animator runs at normal rate.
                visualPart.animator.animator.speed =1.0f;
            }
            if (unitView != null)
            {
                unitView.SetDropShadowEnabled(false);
            }

            // Hide the mesh so Unity's box out-of-bounds logic doesn't get weird
            // With bad bounds calculations and bad bounds updates
            foreach (UnitVisualPartInfo visualPartInfo in visualParts)
            {
                Renderer meshRenderer = visualPartInfo.transform.GetComponent<Renderer>();
                if (meshRenderer != null)
                {
                    meshRenderer.enabled = false;
                }
            }
        }
  }
}

/*
 * Animates UI rewards flying from a source object to a target, either as one curved trail with
 * particles or as a particle swarm pulled in by an attractor. PlayTrail and PlaySwarm start
 * coroutines on this component. PlayProfileTrail aims at the info bar's currency or level label
 * and caches sound info in static fields. On currency impact it pushes balance updates through
 * signals, using the list stored by SetUpdateBalance. Each run spawns or reparents objects under a
 * UI root and copies panel sorting order so the effect draws on top. It then fires onImpact at
 * arrival, plays the end sound, cleans up and fires onComplete.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace RalveZa
{
    public class UITravelTrailsService : MonoBehaviour, ITravelTrailsService
    {
        [Inject]
        public UpdateBalanceSignal updateBalanceSignal { get; set; }

        [Inject]
        public SetUserProfileCurrencyToCurrentValue setUserProfileCurrencyToCurrentValue{get;set;}
        [Inject]
        public SetUserProfileCurrencyFilteringSignal setUserProfileCurrencyFilteringSignal { get; set; }

        [Inject]
        public UpdateExperienceVisualSignal updateExperienceVisualSignal { get; set; }

        [Inject]
        public IAudioService audioService { get; set; }

        #region [editor linked values (trail styles)]

        [Header("Trial Types")]
        public TrailRenderer softCurrencyTrail;
        public Color softCurrencyColor;
        public TrailRenderer hardCurrencyTrail;
        public Color hardCurrencyColor;
        public TrailRenderer fundsTrail;
        public Color fundsColor;
        public TrailRenderer pointsTrail;
        public Color pointsColor;
        public TrailRenderer genericTrail;
        public Color genericColor;

        #endregion
        #region [editor linked values (trail settings)]

        [Header("Trail Settings")]
        public ParticleSystem trailParticles;
        public AnimationCurve trailCurveX;
        public AnimationCurve trailCurveY1;
        public AnimationCurve trailCurveY2;

        public AnimationCurve scaleCurve;
        [MinMaxSlider(0.01f, 5.0f)]
        public Vector2 scaleMinMax;
        [MinMaxSlider(0.01f, 1.6f)]
        public Vector2 trailAnimDurationMinMax;
        [Range(0.01f, 0.3f)]
        public float trailStartWidth;
        [Range(0.0f, 0.3f)]
        public float trailEndWidth;
        [Range(0.05f, 1.0f)]
        public float trailLife;

        #endregion
        #region [editor linked values (start settings)]

        [Header("Start Settings")]
        public ParticleSystem startParticles;

        #endregion
        #region [editor linked values (impact settings)]

        [Header("Impact Settings")]
        public ParticleSystem impactParticles;
        public bool shakeTarget;
        public AnimationCurve impactShakeCurve;
        [MinMaxSlider(10.0f, 100.0f)]
        public Vector2 impactShakeAmountMinMax;
        [MinMaxSlider(0.01f, 1.6f)]
        public Vector2 impactAnimDurationMinMax;

        #endregion
        #region [editor linked values (swarm settings)]

        [Header("Swarm Settings")]
        public ParticleSystem swarmParticlesPoints;
        public ParticleSystem swarmParticlesXP;

        #endregion

        /// <summary>
        /// Set by SetUpdateBalance and consumed once by UpdateBalances, which dispatches it and
        /// then clears it. When it is null, the profile currency is reset to its current value
        /// instead.
        /// </summary>
        private List<ItemVO> updateBalance;

        /// <summary>
        /// These are static, so the sound info is shared by all instances. It is fetched lazily in
        /// PlayProfileTrail and reused while non-null.
        /// </summary>
        private static AudioInfoVO audioInfoSoftStart = null;
        private static AudioInfoVO audioInfoSoftEnd = null;
        private static AudioInfoVO audioInfoHardStart = null;
        private static AudioInfoVO audioInfoHardEnd = null;

        /// <summary>
        /// Passed to each swarm's ParticleAttractor as its exponent.
        /// </summary>
        public float defaultAttractorExponent = 1.0f;
        /// <summary>
        /// Total seconds over which a swarm's impacts are spread. It is divided by the particle
        /// count to give the attractor spacing, so 1.0 over 20 particles gives 0.05 s between
        /// impacts.
        /// </summary>
        public float durationOfImpacts = 1.0f;
        /// <summary>
        /// Depth given to the UIPanel created on every trail container.
        /// </summary>
        public int trailDepthToAlwaysBeOnTop = 10500;
        /// <summary>
        /// Used as the RendererLayerOrder sortOrderOffset on trail containers and spawned particle
        /// systems, before each takes its order from the containing panel.
        /// </summary>
        public int sortingOrderToAlwaysBeOnTop = 100;

        /// <summary>
        /// Does nothing for a null source. With dupSource, a clone of the source flies and the
        /// original stays in place. Otherwise the source object itself is moved into the trail
        /// container and is destroyed with it at the end.
        /// </summary>
        public void PlayTrail(GameObject source, GameObject target, TrailType type,
            Action onImpact = null, Action onComplete = null,
            bool dupSource = false, UIRoot customRoot = null, UIPanel customSortOrderPanel = null,
            AudioInfoVO audioInfoStart = null, AudioInfoVO audioInfoEnd = null)
        {
            if (source == null)
            {
                return;
            }
            if (dupSource)
            {
                // The clone copies the source's world position and rotation and its local scale
                // value, but is parented to the target.
                source = DuplicateObject(source, target);
            }
            StartCoroutine(PlayTrailCoroutine(source, target, type, onImpact, onComplete, customRoot, customSortOrderPanel, audioInfoStart, audioInfoEnd));
        }

        public void PlaySwarm(GameObject source, GameObject target, TrailType type, int count,
            Action onImpact = null, Action onComplete = null,
            UIPanel customSortOrderPanel = null, AudioInfoVO audioInfoStart = null, AudioInfoVO audioInfoEnd = null)
        {
            // count sets both the swarm's particle cap and the divisor for the impact spacing.
            StartCoroutine(PlaySwarmCoroutine(source, target,type,count,onImpact, onComplete, customSortOrderPanel, audioInfoStart, audioInfoEnd)); 
        }

        public void PlayProfileTrail(GameObject source, TrailType type,
            Action onImpact = null, Action onComplete = null,
            bool dupSource = false, UIRoot customRoot = null, UIPanel customSortOrderPanel = null)
        {
            // The info bar view supplies the trail targets. When none are passed, it also supplies
            // the panel whose sorting order and UI root the trail uses.
            InfoBarView infoBarView = UIPrefabDataBase.ViewByViewId(ViewId.INFO_BAR).view.
                GetComponent <InfoBarView>();
            if (customSortOrderPanel == null)
            {
                customSortOrderPanel = infoBarView.GetComponentInParent<UIPanel>();
            }
            if(customRoot == null)
            {
                customRoot = customSortOrderPanel.root;
            }
            // Only soft currency, hard currency and XP are handled; any other type returns without
            // playing anything.
            if (type == TrailType.SoftCurrency)
            {
                if (audioInfoSoftStart == null)
                {
                    audioInfoSoftStart = audioService.GetAudioInfo(-1378413371);
                }
                if (audioInfoSoftEnd == null)
                {
                    audioInfoSoftEnd = audioService.GetAudioInfo(-1310943746);
                }
                var target = infoBarView.currencyView.softCurrencyTrailImpactObject;
                // Currency trails wrap onImpact, so the balance signals are sent first and the
                // caller's callback runs after them.
                PlayTrail(source, target, TrailType.SoftCurrency, () =>
                    {
                        UpdateBalances(onImpact);
                    },
                    onComplete, dupSource, customRoot, customSortOrderPanel, audioInfoSoftStart, audioInfoSoftEnd);
            }
            else if (type == TrailType.HardCurrency)
            {
                if (audioInfoHardStart == null)
                {
                    audioInfoHardStart = audioService.GetAudioInfo(1235581604);
                }
                if (audioInfoHardEnd == null)
                {
                    audioInfoHardEnd = audioService.GetAudioInfo(1131997085);
                }
                var target = infoBarView.currencyView.hardCurrencyTrailImpactObject;
                PlayTrail(source, target, TrailType.HardCurrency, () =>
                    {
                        UpdateBalances(onImpact);
                    },
                    onComplete, dupSource, customRoot, customSortOrderPanel, audioInfoHardStart, audioInfoHardEnd);
            }
            else if (type == TrailType.XP)
            {
                // for now we only looked at XP
                var target = infoBarView.playerProfileView.playerLevelLabel.gameObject;
                // For XP, the caller's onComplete runs first and the experience visual update
                // signal is dispatched after it.
                PlayTrail(source, target, TrailType.XP, onImpact, () =>
                {
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                    UpdateVisualXP();
                }, dupSource, customRoot, customSortOrderPanel);
            }
        }

        private void UpdateVisualXP()
        {
            updateExperienceVisualSignal.Dispatch(new UpdateExperienceVisualParam());
        }

        #region Update Data

        public void SetUpdateBalance(List<ItemVO> updateBalance)
        {
            this.updateBalance = updateBalance;
        }

        /// <summary>
        /// Switches the currency filter to update all. It then either dispatches the stored balance
        /// list with false as the second argument or tells the profile currency to show its current
        /// value. The stored list is cleared so it is used only once, and onImpact runs last.
        /// </summary>
        private void UpdateBalances(Action onImpact=null)
        {
            setUserProfileCurrencyFilteringSignal.Dispatch(CurrencyUpdateFilter.UpdateAll);
            if (updateBalance != null)
                updateBalanceSignal.Dispatch(updateBalance, false);                
            else
                setUserProfileCurrencyToCurrentValue.Dispatch();

            updateBalance = null;
            if (onImpact != null)
                onImpact();
        }

        #endregion
        #region trail creation

        /// <summary>
        /// Groups the pieces of one flying trail: the container transform that moves, its particle
        /// system and its trail renderer.
        /// </summary>
        private class TrailInstance
        {
            public Transform transform;
            public ParticleSystem particles;
            public TrailRenderer trailRenderer;
        }

        private GameObject DuplicateObject(GameObject source, GameObject target)
        {
            if (source == null || target == null)
            {
                return (null);
            }
            var result = GameObject.Instantiate(source) as GameObject;
            // The parent is set first and the world position copied after, so the clone appears
            // where the source is on screen.
            result.transform.parent = target.transform;
            result.transform.position = source.transform.position;
            result.transform.rotation = source.transform.rotation;
            result.transform.localScale = source.transform.localScale;
            return result;
        }

        public IEnumerator PlaySwarmCoroutine(GameObject source, GameObject target, TrailType type,int count,
            Action onImpact = null, Action onComplete = null,
            UIPanel customSortOrderPanel = null, AudioInfoVO audioInfoStart = null, AudioInfoVO audioInfoEnd = null)
        {
            // The start sound plays before any object is created.
            if (audioService != null && audioInfoStart != null)
            {
                audioService.PlayFX(audioInfoStart, 1, false);
            }

            UIRoot sourceUIRoot = source.GetComponentInParent<UIRoot>();
            // XP uses its own swarm prefab; every other type uses the points prefab. The prefab is
            // instantiated under the source's UI root at the source's position.
            ParticleSystem swarmParticles = (type == TrailType.XP) ? swarmParticlesXP : swarmParticlesPoints;

            GameObject swarmParticlesGO = NGUITools.AddChild(sourceUIRoot.gameObject,swarmParticles.gameObject);
            swarmParticlesGO.transform.position = source.transform.position;

            // Sorting order comes from customSortOrderPanel if it is given, else from the source's
            // nearest parent UIPanel, else it stays 0. It is applied only when the spawned prefab
            // has a RendererLayerOrder.
            int sortingOrder = 0;
            RendererLayerOrder particlesRendererLayer = swarmParticlesGO.GetComponent<RendererLayerOrder>();
            if (particlesRendererLayer != null)
            {
                if (customSortOrderPanel == null)
                {
                    UIPanel panel = source.GetComponentInParent<UIPanel>();
                    if (panel != null)
                    {
                        sortingOrder = panel.sortingOrder;
                    }
                }
                else
                {
                    sortingOrder = customSortOrderPanel.sortingOrder;
                }
                particlesRendererLayer.SetSortingOrder(sortingOrder);
            }

            ParticleSystem swarm = swarmParticlesGO.GetComponent<ParticleSystem>();
            // The particle cap equals count, so the swarm never holds more than count particles at
            // once.
            swarm.maxParticles = count;

            // Particles get a constant unit-length world-space force toward the target. For
            // example, a target straight to the right gives a force of (1, 0, 0).
            Vector3 forceDirection = (target.transform.position - source.transform.position);
            forceDirection.Normalize();

            ParticleSystem.ForceOverLifetimeModule fol = swarm.forceOverLifetime;
            fol.enabled = true;
            fol.space = ParticleSystemSimulationSpace.World;
            fol.x = new ParticleSystem.MinMaxCurve(forceDirection.x);
            fol.y = new ParticleSystem.MinMaxCurve(forceDirection.y);
            fol.z = new ParticleSystem.MinMaxCurve(forceDirection.z);

            // wait until particles have been spawned
            float animDuration = UnityEngine.Random.Range(trailAnimDurationMinMax.x, trailAnimDurationMinMax.y);

            yield return new WaitForSeconds(animDuration);

            // The attractor is added to the target itself. StartAttracting returns the delay until
            // the first particle arrives, and onImpact fires at that moment.
            ParticleAttractor attractor = target.AddComponent<ParticleAttractor>();
            attractor.p = swarm;
            attractor.exponent = defaultAttractorExponent;
            attractor.spacing = durationOfImpacts/(float)count;
            float timeUntilFirstImpact = attractor.StartAttracting();

            yield return new WaitForSeconds(timeUntilFirstImpact);
            if (onImpact != null)
            {
                onImpact();
            }

            if (audioService != null && audioInfoStart != null)
            {
                audioService.PlayFX(audioInfoEnd, 1, false);
            }

            // After the attractor's reported total impact time, the swarm object and the attractor
            // component are destroyed, and only then does onComplete run.
            yield return new WaitForSeconds(attractor.GetTotalImpactDuration());

            Destroy(swarmParticlesGO);
            Destroy(attractor);

            if (onComplete != null)
            {
                onComplete();
            }
        }

        /// <summary>
        /// Flies a container holding the source along curves to the target over a random duration,
        /// then fires onImpact and runs the impact animation. It waits for the trail particles to
        /// die and runs onComplete. Finally it destroys the container along with the source inside
        /// it.
        /// </summary>
        public IEnumerator PlayTrailCoroutine(GameObject source, GameObject target, TrailType type,
            Action onImpact = null, Action onComplete = null,
            UIRoot customRoot = null, UIPanel customSortOrderPanel = null, AudioInfoVO audioInfoStart = null, AudioInfoVO audioInfoEnd = null)
        {
            UIRoot sourceUIRoot;
            // The UI root is customRoot when given, else the source's parent UIRoot. Passing
            // customRoot also makes PrepareTrailObject zero the z of both the container and the
            // source.
            if (customRoot == null)
            {
                sourceUIRoot = source.GetComponentInParent<UIRoot>();
            }
            else
            {
                sourceUIRoot = customRoot;
            }

            int sortingOrder = 0;
            if (customSortOrderPanel == null)
            {
                UIPanel panel = source.GetComponentInParent<UIPanel>();
                if (panel != null)
                {
                    sortingOrder = panel.sortingOrder;
                }
            }
            else
            {
                sortingOrder = customSortOrderPanel.sortingOrder;
            }

            TrailInstance container = PrepareTrailObject(sourceUIRoot.transform, source, type,sortingOrder,customRoot != null);
            // Clear(true) empties the particle system and its children, so the trail starts with
            // no particles before playing.
            container.particles.Clear(true);
            container.particles.Play(true);

            if (audioService != null && audioInfoStart != null)
            {
                audioService.PlayFX(audioInfoStart, 1, false);
            }

            // Holds the start-effect particles spawned at the trail's start, tinted with the trail
            // particle colour. They are destroyed only after the impact animation and the trail
            // particles have finished.
            ParticleSystem impactParticleSystem = null;
            if (startParticles != null)
            {
                impactParticleSystem = AddParticleSystem(startParticles.gameObject, sourceUIRoot.gameObject,
                    container.transform.position, container.particles.startColor);
            }

            // The target's local position is saved here and restored right after the flight, so
            // the impact animation starts from this position.
            Vector3 targetLocalToSelf = target.transform.localPosition;

            Vector3 startLocalPosition = container.transform.localPosition;
            // The target's world position is converted into the container's parent space so start
            // and end share one space. The start then takes the target's z, so the flight keeps a
            // single depth.
            Vector3 targetLocalPosition = container.transform.parent.InverseTransformPoint(target.transform.position);
            startLocalPosition.z = targetLocalPosition.z;

            // A random blend between the two Y curves gives each trail a slightly different arc.
            float yCurveWeight = UnityEngine.Random.Range(0f, 1f);

            float animDuration = UnityEngine.Random.Range(trailAnimDurationMinMax.x, trailAnimDurationMinMax.y);
            float scaleModifier = UnityEngine.Random.Range(scaleMinMax.x, scaleMinMax.y);
            float animTimeElapsed = 0.0f;
            
            // Each frame t goes from 0 toward 1. x is lerped from start to target by trailCurveX,
            // so with start x 0, target x 100 and a curve value 0.25, x is 25. Scale is scaleCurve
            // times a per-trail random factor.
            while (animTimeElapsed < animDuration)
            {
                float t = Mathf.Clamp01(animTimeElapsed / animDuration);

                Vector3 currentPosition = startLocalPosition;
                float xWeight = trailCurveX.Evaluate(t);
                currentPosition.x = Mathf.Lerp(startLocalPosition.x, targetLocalPosition.x, xWeight);

                float yWeight = Mathf.Lerp(trailCurveY1.Evaluate(t), trailCurveY2.Evaluate(t), yCurveWeight);
                // Only the start term is clamped. With yWeight 1.2, the start term becomes 0 and y
                // is 1.2 times the target y, overshooting it.
                currentPosition.y = startLocalPosition.y * Mathf.Clamp01((1.0f - yWeight)) + targetLocalPosition.y * yWeight;

                float scale = scaleCurve.Evaluate(t) * scaleModifier;
                
                container.transform.localPosition = currentPosition;
                container.transform.localScale = Vector3.one * scale;

                // Time is added after the yield, so the first frame draws at t = 0 and the loop
                // can end before t reaches 1. The position is snapped to the target after the
                // loop.
                yield return null;
                
                animTimeElapsed += Time.deltaTime;
            }
            // PrepareTrailObject always adds a UIPanel to the container, so this hides the arrived
            // source and everything else under the container.
            UIPanel panel2 = container.transform.GetComponent<UIPanel>();
            if (panel2 != null)
            {
                panel2.alpha = 0.0f;
            }
            container.transform.localPosition = targetLocalPosition;
            target.transform.localPosition = targetLocalToSelf;

            // Stopping only ends emission; live particles keep going, and the loop below waits
            // until IsAlive is false.
            container.particles.Stop();

            if (onImpact != null)
            {
                onImpact();
            }

            if (audioService != null && audioInfoStart != null)
            {
                audioService.PlayFX(audioInfoEnd, 1, false);
            }

            // The impact particles take the trail particles' start colour, and this waits for the
            // whole impact animation.
            yield return StartCoroutine(PlayImpactAnim(sourceUIRoot,target,container.particles.startColor));
            
            while (container.particles.IsAlive())
            {
                yield return null;
            }

            if (impactParticleSystem != null)
            {
                Destroy(impactParticleSystem.gameObject);
            }

            if (onComplete != null)
            {
                onComplete();
            }

            // Destroying the container also destroys the reparented source and the trail renderer
            // child.
            Destroy(container.transform.gameObject);
        }

        /// <summary>
        /// Instantiates the prefab under parent at a world position and tints each particle system
        /// in it while keeping each one's own alpha. It then sets the sortOrderOffset, takes the
        /// sorting order from the containing panel and plays the root system.
        /// </summary>
        private ParticleSystem AddParticleSystem(GameObject prefab, GameObject parent, Vector3 position, Color color)
        {
            if (prefab == null)
            {
                return (new ParticleSystem());
            }
            var goParticle = NGUITools.AddChild(parent,prefab);
            goParticle.transform.position = position;

            ParticleSystem[] childParticles = goParticle.GetComponentsInChildren<ParticleSystem>();
            ParticleSystem childParticle;
            for (int i = 0; i < childParticles.Length; i++)
            {
                childParticle = childParticles[i];
                // Only RGB comes from color. For example, (1, 0.5, 0, 1) on a child with alpha 0.3
                // becomes (1, 0.5, 0, 0.3).
                color.a = childParticle.startColor.a;
                childParticle.startColor = color;
            }
            var particles = goParticle.GetComponent<ParticleSystem>();

            RendererLayerOrder layerOrder = NGUITools.AddMissingComponent<RendererLayerOrder>(goParticle);
            if (layerOrder != null)
            {
                layerOrder.sortOrderOffset = sortingOrderToAlwaysBeOnTop;
                layerOrder.SetSortingOrderUsingContainingPanel();
            }
            particles.Play();
            return particles;
        }

        /// <summary>
        /// Spawns impact particles at the target. When shakeTarget is set, each frame it moves the
        /// target from its start position by a random x/y offset within ±shakeAmount, scaled by
        /// impactShakeCurve at t. Afterwards it restores the target and waits for the particles to
        /// die before destroying them.
        /// </summary>
        private IEnumerator PlayImpactAnim(UIRoot uiRoot, GameObject target, Color color)
        {
            ParticleSystem impactParticles = AddParticleSystem(this.impactParticles.gameObject, uiRoot.gameObject, target.transform.position, color);
            Vector3 startPosition = target.transform.localPosition;
            float animDuration = UnityEngine.Random.Range(impactAnimDurationMinMax.x, impactAnimDurationMinMax.y);
            float shakeAmount = UnityEngine.Random.Range(impactShakeAmountMinMax.x, impactShakeAmountMinMax.y);
            float animTimeElapsed = 0.0f;
            while (animTimeElapsed < animDuration)
            {
                float t = Mathf.Clamp01(animTimeElapsed / animDuration);

                if (shakeTarget)
                {
                    Vector3 shakeDirection = Vector3.zero;
                    shakeDirection.x = UnityEngine.Random.Range(-shakeAmount, shakeAmount);
                    shakeDirection.y = UnityEngine.Random.Range(-shakeAmount, shakeAmount);

                    target.transform.localPosition = startPosition + (shakeDirection * impactShakeCurve.Evaluate(t));
                }

                yield return null;

                animTimeElapsed += Time.deltaTime;
            }

            // Targets named exactly Soft Balance or Hard Balance go back to local zero rather than
            // to the position read at the start.
            if (target.name == "Soft Balance" || target.name == "Hard Balance")
            {
                target.transform.localPosition = Vector3.zero;
            }
            else
            {
                target.transform.localPosition = startPosition;
            }

            impactParticles.Stop();

            while (impactParticles.IsAlive())
            {
                yield return null;
            }
            Destroy(impactParticles.gameObject);
        }

        /// <summary>
        /// Builds a container under parent at the source's world position and gives it a panel with
        /// a fixed high depth and the passed sorting order. It moves the source into the container,
        /// then adds a tinted particle child and a trail renderer child chosen by trail type.
        /// </summary>
        private TrailInstance PrepareTrailObject(Transform parent, GameObject source, TrailType type,
            int sortingOrder = 0,bool adjustZToRoot = false)
        {
            TrailInstance containerObj = new TrailInstance();
            containerObj.transform = NGUITools.AddChild(parent.gameObject).transform;
            containerObj.transform.gameObject.name = "travelling_trail_" + source.name;

            containerObj.transform.position = source.transform.position;
            // The source's z is zeroed in its old parent's space, before it is reparented below.
            if (adjustZToRoot)
            {
                var local = containerObj.transform.localPosition;
                containerObj.transform.localPosition = new Vector3(local.x, local.y, 0);
                local = source.transform.localPosition;
                source.transform.localPosition = new Vector3(local.x, local.y, 0);
            }

            var panel = NGUITools.AddMissingComponent<UIPanel>(containerObj.transform.gameObject);
            panel.depth = trailDepthToAlwaysBeOnTop;
            panel.sortingOrder = sortingOrder;

            // Reparenting keeps the source's world position; from here the source moves with the
            // container.
            source.transform.parent = containerObj.transform;

            Color color;
            TrailRenderer trailPrefab;
            // XP and any type not listed here use the generic colour and trail prefab.
            switch (type)
            {
                case TrailType.SoftCurrency:
                    color = softCurrencyColor;
                    trailPrefab = softCurrencyTrail;
                    break;
                case TrailType.HardCurrency:
                    color = hardCurrencyColor;
                    trailPrefab = hardCurrencyTrail;
                    break;
                case TrailType.Funds:
                    color = fundsColor;
                    trailPrefab = fundsTrail;
                    break;
                case TrailType.Points:
                    color = pointsColor;
                    trailPrefab = pointsTrail;
                    break;
                default:
                    color = genericColor;
                    trailPrefab = genericTrail;
                    break;
            }


            GameObject particlesGO = NGUITools.AddChild(containerObj.transform.gameObject, trailParticles.gameObject);
            particlesGO.name = "particles";
            containerObj.particles = particlesGO.GetComponent<ParticleSystem>();
            // The particles and the trail renderer each get a RenderQueueModifier aimed at the
            // first UIWidget found on the source or its children.
            RenderQueueModifier s = NGUITools.AddMissingComponent<RenderQueueModifier>(containerObj.particles.gameObject);
            s.targetWidget = source.GetComponentInChildren<UIWidget>();

            ParticleSystem[] childParticles = containerObj.particles.GetComponentsInChildren<ParticleSystem>();
            for (int i = 0; i < childParticles.Length; i++)
            {
                // Every particle system under the trail particles gets the full type colour, alpha
                // included, unlike the tint in AddParticleSystem.
                childParticles[i].startColor = color;
            }


            GameObject trailRendererGO = NGUITools.AddChild(containerObj.transform.gameObject, trailPrefab.gameObject);
            trailRendererGO.name = "trail";
            containerObj.trailRenderer = trailRendererGO.GetComponent<TrailRenderer>();
            // Width and lifetime come from the inspector settings, overriding the prefab's own
            // values.
            containerObj.trailRenderer.startWidth = trailStartWidth;
            containerObj.trailRenderer.endWidth = trailEndWidth;
            containerObj.trailRenderer.time = trailLife;

            RenderQueueModifier comp = trailRendererGO.AddComponent<RenderQueueModifier>();
            comp.targetWidget = source.GetComponentInChildren<UIWidget>();

            // Every object in the container is put on the parent's layer.
            GameObjectUtil.SetLayerRecursive(containerObj.transform.gameObject, parent.gameObject.layer);

            RendererLayerOrder tmp = NGUITools.AddMissingComponent<RendererLayerOrder>(containerObj.transform.gameObject);
            if (tmp != null)
            {
                // The container uses the same sortOrderOffset as the spawned particle systems.
                tmp.sortOrderOffset = sortingOrderToAlwaysBeOnTop;
                tmp.SetSortingOrderUsingContainingPanel();
            }

            return containerObj;
        }

        #endregion

        
    }
}

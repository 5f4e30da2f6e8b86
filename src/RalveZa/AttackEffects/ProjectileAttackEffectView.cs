/*
 * Plays one ranged attack effect: the prefab's children start hidden, Init chooses the impact
 * particles and the aim point, and StartEffect runs the sequence. EffectCoroutine puts the impact
 * group at the target, then runs one of two branches. One branch plays the emitter and waits a
 * distance-scaled delay; the other flies the emitter along a randomized spline. After either
 * branch it shows the impact, plays the impact sound, dispatches onDamageEnemy once and destroys
 * its own GameObject when the impact particles die. Init must run before StartEffect, because it
 * sets emitterParent, impactParent and currentImpactParticles, which every later step reads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace RalveZa.AttackEffects
{
    public class ProjectileAttackEffectView : AttackEffectView
    {
        public enum ProjectileType { SimplePlayWithDelay, MovingProjectiles }


        public override AttackEffectType effectType { get { return AttackEffectType.Projectile; } }

        public ParticleSystem emitterParticles;
        public ParticleSystem impactParticles;
        public ParticleSystem effectiveImpactParticles;

        public ProjectileType projectileType;

        /// <summary>
        /// When set, Init replaces mainTargetPosition with a random ground point inside the area
        /// covered by the targets' tiles.
        /// </summary>
        public bool randomTargetsInAOE;
        public List<GameObject> itemsToHideOnImpact;

        /// <summary>
        /// Read only by PlaySimplePlayWithDelay, where it is multiplied by mainTargetDistance; for
        /// example 0.2 with a distance of 5 waits 1 second before the impact.
        /// </summary>
        [Header("SimplePlayWithDelay")]
        [Range(0, 0.3f)]
        [Tooltip("Impact time in seconds delay per tile distance: \n1 => 1sec for 1 tile, 2sec for 2 tiles")]
        public float impactDelayByDistance;

        /// <summary>
        /// Has effect only for SimplePlayWithDelay; see shouldConstrainEmitterToLocator.
        /// </summary>
        public bool constrainEmitterToLocator;

        /// <summary>
        /// Direct children of this object that hold the particle systems; toggling them shows or
        /// hides each whole branch at once.
        /// </summary>
        private Transform emitterParent;
        private Transform impactParent;
        private ParticleSystem currentImpactParticles;

        [Header("MovingProjectiles")]
        [Tooltip("The longer this is the more the projectile will travel in the emit direction before moving toward the enemy")]
        [MinMaxSlider(0.1f, 1.8f)]
        public Vector2 outTangentLength = new Vector2(0.3f, 0.5f);
        /// <summary>
        /// Fraction of the way from the target back toward the start where the second control point
        /// sits; negative values place it beyond the target.
        /// </summary>
        [MinMaxSlider(-1f, 1.8f)]
        public Vector2 inTangentLength = new Vector2(0.3f, 0.5f);
        public bool useInTangent = true;
        [MinMaxSlider(2f, 30f)]
        [Tooltip("World space movement speed")]
        public Vector2 speedScale = new Vector2(8f, 12f);
        /// <summary>
        /// Evaluated at normalized progress along the curve and multiplied by the per-shot random
        /// speed; the default flat curve keeps the speed constant.
        /// </summary>
        public AnimationCurve speedCurve = AnimationCurve.Linear(0, 1, 1, 1);

        public bool shouldConstrainEmitterToLocator {
            get { return projectileType == ProjectileType.SimplePlayWithDelay && constrainEmitterToLocator; }
        }



        /// <summary>
        /// Children start inactive so that nothing shows until Init and the play methods activate
        /// the needed branches.
        /// </summary>
        private void Awake()
        {
            // Hide the whole prefab on awake - the parent will be in charge of showing it
            foreach (Transform childTransform in transform) {
                childTransform.gameObject.SetActive(false);
            }
        }

        public override void Init(UnitView attacker, AttackComponentModel attackComponentModel, TileModel targetTile, AffectedTarget[] targets, GamePieceView[] targetGamePieces, Transform locator, bool isEffectiveAttack, bool isKillShot) 
        {
            base.Init(attacker, attackComponentModel, targetTile, targets, targetGamePieces, locator, isEffectiveAttack, isKillShot);

            // The effective-attack impact is used only when the attack is effective and that
            // particle system is assigned; otherwise the regular impact plays.
            currentImpactParticles = impactParticles;
            if (isEffectiveAttack && effectiveImpactParticles) {
                currentImpactParticles = effectiveImpactParticles;
            }

            // Find the top parent between this transform and the particles to hide and show
            emitterParent = FindRootParent(emitterParticles.transform);
            emitterParent.gameObject.SetActive(false);
            impactParent = FindRootParent(currentImpactParticles.transform);
            impactParent.gameObject.SetActive(false);

            // Constrain the emitter to the locator when configured
            if (shouldConstrainEmitterToLocator) {
                // The constraint makes the emitter follow the locator every frame, which is why
                // PlaySimplePlayWithDelay does not position it in this mode.
                var constraint = emitterParent.gameObject.AddComponent<TransformConstraint>();
                constraint.target = locator;
                constraint.updateRule = ConstraintUpdateRule.OnUpdate;
            }

            // Pick random target spot in effect AOE
            if (randomTargetsInAOE) {
                // Starts as a 1-unit box at the main target and grows to cover a 1-unit box at
                // each target tile. With tiles at x=0 and x=4 it spans -0.5 to 4.5; shrinking the
                // size to 0.75 about the centre gives 0.125 to 3.875, which keeps the pick away
                // from the outer edges.
                var bounds = new Bounds(mainTargetPosition, Vector3.one);
                foreach (var target in targets) {
                    if (target.targetTile != null) {
                        bounds.Encapsulate(new Bounds(gridService.TileToWorld(target.targetTile.position), Vector3.one));
                    }
                }
                bounds.size *= 0.75f;
                var randomTargetPosition = bounds.RandomPosition();
                randomTargetPosition.y = 0;
                mainTargetPosition = randomTargetPosition;
                // The distance is recomputed from the attacker so that the SimplePlayWithDelay
                // wait matches the new point.
                mainTargetDistance = Vector3.Distance(attacker.transform.position, mainTargetPosition);
            }
        }

        public override void StartEffect() {
            StartCoroutine(EffectCoroutine());
        }

        private IEnumerator EffectCoroutine() {
            // The impact group is placed before either branch runs, so it is already in position
            // when it is activated.
            impactParent.transform.position = mainTargetPosition;

            FaceAttacker(impactParent);

            switch (projectileType) {
                case ProjectileType.SimplePlayWithDelay:
                    yield return StartCoroutine(PlaySimplePlayWithDelay());
                    break;
                case ProjectileType.MovingProjectiles:
                    yield return StartCoroutine(PlayMovingProjectiles());
                    break;
            }

            // Flash
            impactParent.gameObject.SetActive(true);
            currentImpactParticles.Play(true);
            audioService.PlayFX(attackerView.audioInfoAttackImpact, 1, false);
            onDamageEnemy.Dispatch();

            // Wait for flash particles to stop
            while (currentImpactParticles.IsAlive(true)) {
                yield return null;
            }

            // Once the object is destroyed, the owning controller's spawnedEffects entry reads as
            // null, which the controller treats as finished.
            DestroyImmediate(gameObject);
        }

        private IEnumerator PlaySimplePlayWithDelay() {
            // Position emitter
            if (!shouldConstrainEmitterToLocator) {
                emitterParent.transform.position = locator.position;
                emitterParent.transform.LookAt(mainTargetPosition);
            }
            PlayEmitterParticles();

            yield return new WaitForSeconds(impactDelayByDistance * mainTargetDistance);
        }

        private IEnumerator PlayMovingProjectiles() {

            // These values are rolled for each shot, so several projectiles from one attack take
            // different arcs and speeds.
            float currentOutTangentLen = Random.Range(outTangentLength.x, outTangentLength.y);
            float currentInTangentLen = Random.Range(inTangentLength.x, inTangentLength.y);
            float currentSpeedScale = Random.Range(speedScale.x, speedScale.y);

            // Calculate the curve for the projectile
            var startPosition = locator.position;
            var endPosition = mainTargetPosition;
            var distance = Vector3.Distance(startPosition, endPosition);
            // Move in the locator's look direction a certain distance
            var outTangentPos = startPosition + locator.forward * distance * currentOutTangentLen;
            var inTangentPos = endPosition;
            if (useInTangent) {
                // Move from end position towards start position a certain distance
                inTangentPos = MathUtil.LerpUnclamped(endPosition, startPosition, currentInTangentLen);
                // Match the height of the in tangent to the out tangent pos
                inTangentPos.y = outTangentPos.y; 
            }

            // Curves
            var spline = new NURBSpline(startPosition, outTangentPos, inTangentPos, endPosition);
            // The curve is sampled by normalized parameter and exposes its length, which lets the
            // loop below advance by world distance.
            var projectileCurve = new UniformPolyCurve(spline, 24, 0.1f);

            // Start emitter particles
            emitterParent.transform.position = startPosition;
            PlayEmitterParticles();

            // Move projectile along the curve (constant speed along the curve)
            var distanceAlongCurve = 0f;
            // Each frame sets the position, yields, then advances by speed times deltaTime; a
            // length of 12 at speed 10 takes about 1.2 seconds.
            while (distanceAlongCurve < projectileCurve.length) {
                // Lerp the position
                var u = Mathf.Clamp01(distanceAlongCurve/projectileCurve.length);
                var position = projectileCurve.Evaluate(u);
                emitterParent.transform.position = position;
                

                // Look along the curve
                var curveLookatPosition = projectileCurve.Evaluate(u + 0.05f);
                emitterParent.LookAt(curveLookatPosition);

                yield return null;
                
                var speed = speedCurve.Evaluate(u) * currentSpeedScale;
                distanceAlongCurve += speed * Time.deltaTime;
            }

            // Snap emitter to end
            emitterParent.transform.position = mainTargetPosition;

            // Hide projectiles
            foreach (var item in itemsToHideOnImpact) {
                item.SetActive(false);
            }
            emitterParticles.Stop();
        }

        private void PlayEmitterParticles() {
            emitterParent.gameObject.SetActive(true);
            emitterParticles.Play(true);
            audioService.PlayFX(attackerView.audioInfoAttackEmit, 1, false);
        }


        /// <summary>
        /// Recurses up the hierarchy until the parent is this object's transform.
        /// </summary>
        private Transform FindRootParent(Transform t) {
            if (t.parent == transform) {
                return t;
            }
            return FindRootParent(t.parent);
        }
    }
}

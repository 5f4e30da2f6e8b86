/*
 * Plays an emitter pinned to the locator. After a delay based on distance, it shows impact
 * particles at the target and applies numHits hits spread over the configured continuous duration.
 * After the last hit the effect keeps running until StopEffect sets a flag. Then the particles are
 * stopped, and the object is destroyed once the impact particles have died out. Init picks the
 * effective-hit particles when asked and available, and finds the top-level children that hold the
 * emitter and impact systems.
 */
using System.Collections;
using UnityEngine;

namespace RalveZa.AttackEffects {
  public class ContinuousAttackEffectView : AttackEffectView {

    [Tooltip("Number of hits to the unit per instance of this effect")]
    [Range(1, 20)]
    [SerializeField] private int _numHits = 1;
    public ParticleSystem emitterParticles;
    public ParticleSystem impactParticles;
    public ParticleSystem effectiveImpactParticles;
    [Range(0f, 0.3f)]
    [Tooltip("Impact time in seconds delay per tile distance: \n1 => 1sec for 1 tile, 2sec for 2 tiles")]
    public float impactDelayByDistance;

    private Transform emitterParent;
    private Transform impactParent;
    private ParticleSystem currentImpactParticles;

    private bool emissionParticlesStopped;

    public override AttackEffectType effectType { get { return AttackEffectType.Continuous; } }

    public override int numHits { get { return _numHits; } }

    private void Awake()
    {
      foreach (Transform child in transform) {
        child.gameObject.SetActive(false);
      }
    }

    public override void Init(UnitView attacker, AttackComponentModel attackComponentModel, TileModel targetTile, AffectedTarget[] targets, GamePieceView[] targetGamePieces, Transform locator, bool isEffectiveAttack, bool isKillShot)
    {
      base.Init(attacker, attackComponentModel, targetTile, targets, targetGamePieces, locator, isEffectiveAttack, isKillShot);

      currentImpactParticles = impactParticles;
      // Uses the normal impact particles when the attack is not effective or no effective variant
      // is assigned.
      if (isEffectiveAttack && effectiveImpactParticles) {
        currentImpactParticles = effectiveImpactParticles;
      }

      emitterParent = FindRootParent(emitterParticles.transform);
      impactParent = FindRootParent(currentImpactParticles.transform);

      // A TransformConstraint updated each frame ties the emitter group to the locator.
      TransformConstraint tc = emitterParent.gameObject.AddComponent<TransformConstraint>();
      tc.target = locator;
      tc.updateRule = ConstraintUpdateRule.OnUpdate;
    }

    public override void StartEffect() {
      StartCoroutine(EffectCoroutine());
    }

    public override void StopEffect() {
      emissionParticlesStopped = true;
    }

    private IEnumerator EffectCoroutine()
    {
      emitterParent.gameObject.SetActive(true);
      emitterParticles.Play();
      audioService.PlayFX(attackerView.audioInfoAttackEmit, 1f, false);

      // The delay scales with world distance. For example, impactDelayByDistance 0.1 at a distance
      // of 3 gives 0.3 seconds.
      yield return new WaitForSeconds(impactDelayByDistance * mainTargetDistance);

      impactParent.gameObject.SetActive(true);
      impactParent.transform.position = mainTargetPosition;
      FaceAttacker(impactParent);
      currentImpactParticles.Play();
      audioService.PlayFX(attackerView.audioInfoAttackImpact, 1f, false);

      // Hits are evenly spaced. A 1.5-second duration with 3 hits gives 0.5 seconds between hits:
      // the first lands at once, the last after 1 second, and there is no wait after the last.
      var delayBetweenHits = effectSettings.continuousEffectDuration / numHits;
      var numDamagesApplied = 0;
      while (true) {
        onDamageEnemy.Dispatch();
        numDamagesApplied++;
        if (numDamagesApplied >= numHits) { break; }
        yield return new WaitForSeconds(delayBetweenHits);
      }

      // Holds the effect until StopEffect is called, even if that comes long after the last hit.
      while (!emissionParticlesStopped) { yield return null; }
      StartCoroutine(StopAndCleanupCoroutine());
    }

    private IEnumerator StopAndCleanupCoroutine()
    {
      emitterParticles.Stop();
      currentImpactParticles.Stop();

      // Waits until the stopped impact particles have fully died out before destroying the object.
      while (currentImpactParticles.IsAlive()) { yield return null; }
      DestroyImmediate(this.gameObject);
    }

    /// <summary>
    /// Climbs to the ancestor that is a direct child of this object, so the whole group can be
    /// shown together. t must lie somewhere under this object.
    /// </summary>
    private Transform FindRootParent(Transform t)
    {
      if (t.parent == transform) { return t; }
      return FindRootParent(t.parent);
    }
  }
}

/*
 * Drives a melee hit in step with the attacker's animation. StartCharging shows optional charge
 * particles, and StartEffect shows the weapon effect at the locator. TriggerImpact plays impact
 * particles at the target and dispatches the hit, and StopEffect hides the weapon effect. Init
 * ties the weapon and charge groups to the locator with TransformConstraints and picks
 * effective-hit impact particles when asked. OnAnimEnded ends the lifecycle: it destroys the
 * object at once when it is inactive, or after all its particle systems finish.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa.AttackEffects {
  public class MeleeAttackEffectView : AttackEffectView {

    public ParticleSystem chargeParticles;
    public Transform weaponEffectParent;
    public ParticleSystem impactParticles;
    public ParticleSystem effectiveImpactParticles;

    private Transform chargeParent;
    private Transform impactParent;
    private ParticleSystem currentImpactParticles;

    public override AttackEffectType effectType { get { return AttackEffectType.Melee; } }

    private void Awake()
    {
      foreach (Transform child in transform) {
        child.gameObject.SetActive(false);
      }
    }

    public override void Init(UnitView attacker, AttackComponentModel attackComponentModel, TileModel targetTile, AffectedTarget[] targets, GamePieceView[] targetGamePieces, Transform locator, bool isEffectiveAttack, bool isKillShot) {
      base.Init(attacker, attackComponentModel, targetTile, targets, targetGamePieces, locator, isEffectiveAttack, isKillShot);

      currentImpactParticles = impactParticles;
      // Keeps the normal impact particles unless the attack is effective and an effective variant
      // is assigned.
      if (isEffectiveAttack && effectiveImpactParticles) {
        currentImpactParticles = effectiveImpactParticles;
      }

      // Charge particles are optional. Without them chargeParent stays null, and StartCharging and
      // the charge constraint are skipped.
      if (chargeParticles != null) {
        chargeParent = FindRootParent(chargeParticles.transform);
      }
      impactParent = FindRootParent(currentImpactParticles.transform);

      TransformConstraint tc = weaponEffectParent.gameObject.AddComponent<TransformConstraint>();
      tc.target = locator;
      tc.updateRule = ConstraintUpdateRule.OnUpdate;

      if (chargeParent != null) {
        TransformConstraint tcc = chargeParent.gameObject.AddComponent<TransformConstraint>();
        tcc.target = locator;
        tcc.updateRule = ConstraintUpdateRule.OnUpdate;
      }
    }

    public override void StartCharging() {
      if (chargeParent != null) {
        chargeParent.gameObject.SetActive(true);
      }
    }
    public override void StartEffect() {
      // Snapped to the locator before it is shown.
      weaponEffectParent.transform.position = locator.position;
      weaponEffectParent.gameObject.SetActive(true);
      audioService.PlayFX(attackerView.audioInfoAttackEmit, 1f, false);
    }
    public override void TriggerImpact() {
      // May run once per hit. Stop and Clear restart the impact burst from scratch each time
      // rather than adding to one still playing.
      impactParent.gameObject.SetActive(true);
      impactParent.transform.position = mainTargetPosition;
      FaceAttacker(impactParent);
      currentImpactParticles.Stop();
      currentImpactParticles.Clear();
      currentImpactParticles.Play();
      audioService.PlayFX(attackerView.audioInfoAttackImpact, 1f, false);
      onDamageEnemy.Dispatch();
    }
    public override void StopEffect() {
      if (weaponEffectParent != null) {
        weaponEffectParent.gameObject.SetActive(false);
      }
    }
    public override void OnAnimEnded() {
      if (!gameObject.activeInHierarchy) {
        // if effect is inactive, that means it is single hit. No need to wait for particles to finish.
        DestroyImmediate(this.gameObject);
        return;
      }
      // otherwise wait till all particle systems are finished and then destroy the game object
      StartCoroutine(CleanUpOnCompletion());
    }

    private IEnumerator CleanUpOnCompletion()
    {
      // Gathers the weapon effect's systems plus the impact and optional charge systems.
      // Destruction waits until none of them, children included, is alive.
      var particleSystems = weaponEffectParent.GetComponentsInChildren<ParticleSystem>().ToList();
      particleSystems.Add(currentImpactParticles);
      if (chargeParticles != null) {
        particleSystems.Add(chargeParticles);
      }

      while (particleSystems.Any(ps => ps.IsAlive(true))) {
        yield return null;
      }
      DestroyImmediate(this.gameObject);
    }

    /// <summary>
    /// Returns the ancestor of t that is a direct child of this object. t must lie under this
    /// object.
    /// </summary>
    private Transform FindRootParent(Transform t)
    {
      if (t.parent == transform) { return t; }
      return FindRootParent(t.parent);
    }
  }
}

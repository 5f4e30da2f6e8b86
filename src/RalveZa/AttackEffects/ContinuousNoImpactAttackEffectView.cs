/*
 * Plays an emitter pinned to the locator and applies a single hit only after the emitter has fully
 * stopped, then destroys itself. StopEffect stops the emitter, so the hit waits for that call or
 * for the particle system to end by itself. No impact visual is shown at the target.
 */
using System.Collections;
using UnityEngine;

namespace RalveZa.AttackEffects {
  public class ContinuousNoImpactAttackEffectView : AttackEffectView {

    public ParticleSystem emitterParticles;

    private Transform emitterParent;

    public override AttackEffectType effectType { get { return AttackEffectType.Projectile; } }

    private void Awake()
    {
      foreach (Transform child in transform) {
        child.gameObject.SetActive(false);
      }
    }

    public override void Init(UnitView attacker, AttackComponentModel attackComponentModel, TileModel targetTile, AffectedTarget[] targets, GamePieceView[] targetGamePieces, Transform locator, bool isEffectiveAttack, bool isKillShot) {
      base.Init(attacker, attackComponentModel, targetTile, targets, targetGamePieces, locator, isEffectiveAttack, isKillShot);

      emitterParent = FindRootParent(emitterParticles.transform);

      TransformConstraint tc = emitterParent.gameObject.AddComponent<TransformConstraint>();
      tc.target = locator;
      tc.updateRule = ConstraintUpdateRule.OnUpdate;
    }

    public override void StartEffect() {
      StartCoroutine(EffectCoroutine());
    }

    public override void StopEffect() {
      emitterParticles.Stop();
    }

    private IEnumerator EffectCoroutine()
    {
      emitterParent.gameObject.SetActive(true);
      emitterParticles.Play();
      audioService.PlayFX(attackerView.audioInfoAttackEmit, 1f, false);

      // Checked once per frame. Damage is dispatched a single time, after the emitter reports
      // stopped.
      while (!emitterParticles.isStopped) { yield return null; }
      onDamageEnemy.Dispatch();
      DestroyImmediate(this.gameObject);
    }

    /// <summary>
    /// Returns the ancestor of t that is a direct child of this object, so the emitter's whole
    /// group is activated together.
    /// </summary>
    private Transform FindRootParent(Transform t)
    {
      if (t.parent == transform) { return t; }
      return FindRootParent(t.parent);
    }
  }
}

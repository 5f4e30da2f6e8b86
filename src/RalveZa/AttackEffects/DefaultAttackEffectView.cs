/*
 * Moves this whole object in a straight line from the locator to the target while a trail follows
 * it. On arrival it dispatches the hit, plays impact particles facing the attacker, and destroys
 * itself once they finish. Awake hides every child and resets the trail to this object's origin,
 * so the trail travels with the moving root.
 */
using System.Collections;
using UnityEngine;

namespace RalveZa.AttackEffects {

  public class DefaultAttackEffectView : AttackEffectView {

    public TrailRenderer projectileTrail;
    public ParticleSystem impactParticles;
    public Animator impactSolidAnimator;

    public override AttackEffectType effectType { get { return AttackEffectType.Projectile; } }

    protected void Awake()
    {
      foreach (Transform child in transform) {
        child.gameObject.SetActive(false);
      }
        
      projectileTrail.transform.localPosition = Vector3.zero;
    }

    public override void StartEffect() {
      StartCoroutine(DoProjectileAnimCoroutine());
    }

    IEnumerator DoProjectileAnimCoroutine()
    {
      Vector3 startPosition = locator.position;
      Vector3 targetPosition = mainTargetPosition;
      // Target height is fixed at 0.3, whatever the tile's world height.
      targetPosition.y = 0.3f;
      float distance = Vector3.Distance(startPosition, targetPosition);
      float speed = UnityEngine.Random.Range(20, 40);
      // Converts world speed into blend per second. For example, speed 30 over distance 15 gives
      // 2, so the flight takes about half a second. The speed is an integer picked at random from
      // 20 to 39 for each shot.
      float normSpeed = (speed / distance);

      audioService.PlayFX(attackerView.audioInfoAttackEmit, 1f, false);

      projectileTrail.gameObject.SetActive(true);
      projectileTrail.autodestruct = true;
      // blend can pass 1 on the last frame, so the position is snapped to the target after the
      // loop.
      for (float blend = 0f; blend <= 1f; blend += normSpeed * Time.deltaTime) {
        transform.position = Vector3.Lerp(startPosition, targetPosition, blend);
        yield return null;
      }
      transform.position = targetPosition;
      StartCoroutine(DoImpactAnimParticles());
    }

    IEnumerator DoImpactAnimParticles()
    {
      onDamageEnemy.Dispatch();

      var impactGo = impactParticles.gameObject;
      impactGo.SetActive(true);
      impactGo.transform.position = mainTargetPosition;
      FaceAttacker(impactGo.transform);
      audioService.PlayFX(attackerView.audioInfoAttackImpact, 1f, false);
      impactParticles.Play();

      // IsAlive(true) includes child systems, so destruction waits for all of them.
      while (impactParticles.IsAlive(true)) {
        yield return null;
      }

      DestroySelf();
    }

    /// <summary>
    /// Alternative impact that plays the "explode" state and copies the animator's "alpha" float
    /// into the material colour each frame. It first waits until the state is actually entered;
    /// otherwise the second loop would exit at once.
    /// </summary>
    IEnumerator DoImpactAnimSolid()
    {
      onDamageEnemy.Dispatch();

      GameObject impactObj = impactSolidAnimator.gameObject;
      impactObj.SetActive(true);
      impactSolidAnimator.Play("explode", 0, 0.01f);

      while (!impactSolidAnimator.GetCurrentAnimatorStateInfo(0).IsName("explode")) {
        yield return null;
      }

      Material material = impactObj.GetComponentInChildren<Renderer>().sharedMaterial;
      Color color = material.color;

      while (impactSolidAnimator.GetCurrentAnimatorStateInfo(0).IsName("explode")) {
        color.a = impactSolidAnimator.GetFloat("alpha");
        material.color = color;
        yield return null;
      }

      DestroySelf();
    }

    void DestroySelf()
    {
      Destroy(gameObject);
    }
  }
}

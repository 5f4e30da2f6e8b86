/*
 * Flies a projectile from the locator to the target tile along an arc. When the flight ends it
 * dispatches the damage signal, shakes the camera, plays impact particles and sounds, and destroys
 * itself. All of this runs in one coroutine started by StartEffect. Awake hides every child first,
 * so only what the coroutine enables becomes visible. Horizontal travel follows
 * locationAnimationCurve, and the arc height and scale growth follow heightAnimationCurve, both
 * sampled by elapsed time over animationDuration.
 */
using System.Collections;
using UnityEngine;

namespace RalveZa.AttackEffects {
  public class ClusterBombEffectView : AttackEffectView {

    [Inject]
    public IMatchCameraService matchCameraService { get; set; }

    public Transform projectile;
    public ParticleSystem impactParticles;
    public AnimationCurve heightAnimationCurve;
    public AnimationCurve locationAnimationCurve;

    public float animationDuration = 2.0f;
    public float maxHeight = 4.0f;
    public float openAnimTriggerPoint = 0.5f;
    public float additionalScale = 0.4f;

    public override AttackEffectType effectType { get { return AttackEffectType.Projectile; } }

    protected void Awake()
    {
      foreach (Transform child in transform) {
        child.gameObject.SetActive(false);
      }
    }

    public override void StartEffect() {
      StartCoroutine(MoveProjectileCoroutine());
    }

    IEnumerator MoveProjectileCoroutine()
    {
      var projectileGo = projectile.gameObject;
      projectileGo.SetActive(true);

      var projectileAnimator = projectileGo.GetComponent<Animator>();
      // Falls back to an Animator on a child. If none is found, the open trigger is skipped.
      if (projectileAnimator == null) {
        projectileAnimator = projectileGo.GetComponentInChildren<Animator>();
      }

      var projectileParticles = projectileGo.GetComponent<ParticleSystem>();
      if (projectileParticles != null) {
        projectileParticles.Play();
      }

      var initialPosition = locator.position;
      var finalPosition = mainTargetPosition;
      var previousPosition = initialPosition;
      var initialScale = projectileGo.transform.localScale;

      audioService.PlayFX(attackerView.audioInfoAttackEmit, 1f, false);

      var timeElapsed = 0f;
      bool openIsTriggered = false;
      // percent runs from 0 up to just below 1. For example, with animationDuration 2 and 1 second
      // elapsed, percent is 0.5. If heightAnimationCurve gives 1 there, the projectile rises
      // maxHeight 4 above the path and each scale axis grows by 0.4.
      while(timeElapsed < animationDuration) {
        float percent = timeElapsed / animationDuration;

        var newPos = Vector3.Lerp(initialPosition, finalPosition, locationAnimationCurve.Evaluate(percent));
        var newHeight = heightAnimationCurve.Evaluate(percent) * maxHeight;

        projectileGo.transform.position = new Vector3(newPos.x, newPos.y + newHeight, newPos.z);
        // The heading is this frame's movement, so the projectile points along its arc. On the
        // first frame it is measured from the start position.
        var direction = Vector3.Normalize(projectileGo.transform.position - previousPosition);
        projectileGo.transform.LookAt(projectileGo.transform.position + direction, Vector3.up);

        projectileGo.transform.localScale = initialScale + Vector3.one * heightAnimationCurve.Evaluate(percent) * additionalScale;

        // Sets "open" only once, on the first frame past openAnimTriggerPoint, which is halfway by
        // default.
        if (projectileAnimator != null && !openIsTriggered && percent > openAnimTriggerPoint) {
          projectileAnimator.SetTrigger("open");
          openIsTriggered = true;
        }

        timeElapsed += Time.deltaTime;
        previousPosition = projectileGo.transform.position;
        yield return null;
      }

      projectileGo.SetActive(false);
      // Damage is signalled as soon as the flight ends, before any impact visuals start.
      onDamageEnemy.Dispatch();

      StartCoroutine(matchCameraService.PlayAttackShakeAnimation());

      var impactGo = impactParticles.gameObject;
      impactGo.SetActive(true);
      impactGo.transform.position = finalPosition;
      impactParticles.Play();

      audioService.PlayFX(attackerView.audioInfoAttackImpact, 1f, false);

      // Gives the impact particles and camera shake time to play before the whole object is
      // removed.
      yield return new WaitForSeconds(2.5f);
      DestroyImmediate(this.gameObject);
    }
  }
}

/*
 * Plays a unit's arrival when it is deployed or unloaded. The coroutine hides the unit, snaps it
 * to its tile's world position, and starts the "deploy" animation, the fall sound and an unload
 * particle effect. After a short delay it reveals the model, then waits for the animator to reach
 * "idle" and for the particles to die before cleaning up. Init must run before the coroutine,
 * since it stores the UnitView and its animator and subscribes to the landed-on-ground animation
 * event. That event spawns an impact effect, plays a landing sound and, for a Senso unit, notifies
 * the intro splitscreen.
 */
using System.Collections;
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	public class UnitDeployOrUnloadView : View
	{
		[Range(0f, 1f)]
		public float delayBeforeModelAppears = 0.02f;

		[Range(0f, 8f)]
		public float unloadFallHeight = 4f;
		[Range(0.1f, 40f)]
		public float unloadFallSpeed = 4f;

		public AnimationCurve unloadAnimCurve;
		public ParticleSystem unloadedEffectPrefab;
		public ParticleSystem impactEffectPrefab;

		[Inject]
		public IAudioService audioService { get; set; }
		
		[Inject]
		public IMatchGridService gridService { get; set; }

		[Inject]
		public IMatchCameraService matchCameraService { get; set; }

		[Inject]
		public MatchIntroSplitscreen matchIntroSplitscreen { get; set; }
		
		private UnitView unitView;
		private TurboAnimatorWrapper animator;

		public void Init(UnitView unitView)
		{
			this.unitView = unitView;
			this.animator = unitView.animator;

			// The matching RemoveListener is in OnDestroy; it only runs if Init ran, because
			// unitView stays null otherwise.
			this.unitView.animationEventSignals.onDeployLandedOnGround.AddListener(OnLandedOnGround);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			if(this.unitView != null) {
				this.unitView.animationEventSignals.onDeployLandedOnGround.RemoveListener(OnLandedOnGround);
			}
		}

		void OnLandedOnGround()
		{
			ParticleSystem hitEffObj = Instantiate(impactEffectPrefab);
			hitEffObj.transform.position = transform.position;
			hitEffObj.Play();
			// The impact instance is not tracked here; the added component is left to remove it.
			hitEffObj.gameObject.AddComponent<CFX_AutoDestructShuriken>();
			
			audioService.PlayFX(unitView.audioInfoDeployLanded, 1f, false);

			if (unitView.associatedUnit.isSenso)
			{
				matchIntroSplitscreen.SensoLanded();
			}
		}

		public IEnumerator UnloadOrDeployAnimCoroutine()
		{
			unitView.SetVisibility(false);

			var unitModel = unitView.associatedUnit;
			Vector3 targetPosition = gridService.TileToWorld(unitModel.currentTile.position, unitModel.movementTypeFlag);
			this.transform.position = targetPosition;
			
			// The unit starts hidden, so the animator is switched to update even when not visible;
			// otherwise the wait for "idle" below could stall. The line just before
			// DestroyImmediate restores the culling mode.
			animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
			animator.Play("deploy", 0, 0);

			audioService.PlayFX(unitView.audioInfoDeployFall, 1f, false);

			ParticleSystem unloadParticleEffect = Instantiate(unloadedEffectPrefab);
			unloadParticleEffect.transform.position = transform.position;
			unloadParticleEffect.Play();

			// first wait a short moment so a shrinking fog ball is visible where the unit was unloaded.
			yield return new WaitForSeconds(delayBeforeModelAppears);
			
			// then reveal the model and start the actual animation
			unitView.SetVisibility(true);
			unitView.SetDropShadowEnabled(true);
			if(unitView.unitEffectView != null) {
				unitView.unitEffectView.PlayStartEffects();
			}

			// wait until the animation is finished
			while (!animator.GetCurrentAnimatorStateInfo(0).IsName("idle"))
			{
				AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
				// Progress of the deploy state drives the shadow: for example, halfway through the
				// clip normalizedTime is 0.5 and is passed on as the transparency.
				unitView.SetDropShadowTransparancy(stateInfo.normalizedTime);
				yield return null;
			}
			
			// Stop only ends emission; particles already emitted live on, which is why the next
			// loop polls IsAlive before the object is destroyed.
			unloadParticleEffect.Stop();
			
			// wait until the shader does not render anything anymore
			while (unloadParticleEffect.IsAlive())
			{
				yield return null;
			}
			// destroy the shader
			animator.cullingMode = AnimatorCullingMode.CullUpdateTransforms;
			DestroyImmediate(unloadParticleEffect.gameObject);
		}

	}
}

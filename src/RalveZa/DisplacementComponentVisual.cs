/*
 * Animates a unit being displaced by an attack in one of three modes chosen by two inspector
 * flags. In teleport mode the target shrinks out, jumps to its destination tile and grows back; in
 * swap mode the attacker and target vanish together and reappear on each other's tiles; in drag
 * mode the target slides along a curve. Teleport and swap run from the per-target post-attack
 * hook, which waits for them to finish. Drag is started from the final-impact hook and is not
 * waited on. Destination positions come from the result's tile uids, looked up in the current
 * match grid and converted to world space by the grid service.
 */
using System;
using System.Collections;
using UnityEngine;

namespace RalveZa
{
	public class DisplacementComponentVisual : ComponentVisual, IPerAttackComponentVisual
	{
		[Inject] public ICurrentMatchService currentMatchService { get; set; }
		[Inject] public IGameObjectService<UnitModel> unitViewService { get; set; }
		[Inject] public IAudioService audioService { get; set; }
		[Inject] public IMatchGridService gridService { get; set; }
		
		/// <summary>
		/// Teleport takes priority: when both flags are true, only the teleport plays. When both
		/// are false, drag movement is used instead.
		/// </summary>
		public bool isTeleport = true;

		public bool isSwap;
		
		// --Drag Visuals
		[Header("Drag Visuals")]
		public GameObject movementEffect;
		/// <summary>
		/// Seconds per tile of displacement distance rather than a speed. For example, 0.2 with a
		/// distance of -3 gives a 0.6 second drag, because the absolute value of the distance is
		/// used.
		/// </summary>
		[Range(0.01f, 1)]
		public float movementSpeed = 0.2f;
		/// <summary>
		/// Maps normalised time to the lerp fraction between start and destination. The unit is
		/// snapped to the destination afterwards, whatever the curve's last value.
		/// </summary>
		public AnimationCurve movementCurve;
		public ParticleSystem movementParticles;
		
		// --Teleport Visuals
		[Header("Teleport Visuals")]
		public GameObject teleportPortalEffect;
		
		public float disappearDuration = 1f;
		/// <summary>
		/// Evaluated at normalised time 0..1. The scale value is applied uniformly to the target's
		/// model marker, and the height value becomes its local Y offset.
		/// </summary>
		public AnimationCurve disappearScaleCurve, disappearHeightCurve;
		public ParticleSystem disappearParticles;
		
		public float reappearDuration = 1f;
		public AnimationCurve reappearScaleCurve, reappearHeightCurve;
		public ParticleSystem reappearParticles;
		
		// --Swap Visuals
		[Header("Swap Visuals")]
		public GameObject swapSourceEffects, swapTargetEffects;
		
		public float swapDisappearDuration = 1f;
		public AnimationCurve swapDisappearScaleCurve, swapDisappearHeightCurve;
		public ParticleSystem swapSourceDisappearParticles;
		public ParticleSystem swapTargetDisappearParticles;
		
		public float swapReappearDuration = 1f;
		public AnimationCurve swapReappearScaleCurve, swapReappearHeightCurve;
		public ParticleSystem swapSourceReappearParticles;
		public ParticleSystem swapTargetReappearParticles;

		private DisplacementComponentModel displacementComponentModel;
		/// <summary>
		/// Shared by all instances and filled on the first teleport or swap, so the audio lookup
		/// happens once.
		/// </summary>
		private static AudioInfoVO audioInfoDisplacement;

		public override void Init( UnitView unitView, GameObject unitGO )
		{
			base.Init( unitView, unitGO );
			
			UnitModel unitModel = unitView.associatedUnit;
			// Cached because PlayAnimatedMovement reads its distance, so Init must run before any
			// drag plays.
			displacementComponentModel = unitModel.GetComponent<DisplacementComponentModel>();
		}

		public override ComponentType GetComponentType()
		{
			return ComponentType.DISPLACEMENT;
		}

		/// <summary>
		/// In teleport or swap mode this finishes only after the whole animation, because it yields
		/// the nested coroutine. In drag mode it yields one frame and does nothing, leaving the
		/// work to OnFinalImpact.
		/// </summary>
		public IEnumerator OnPostAttackPerTarget( ComponentResult componentResult )
		{
			if (!isTeleport && !isSwap)
			{
				yield return null;
			}
			else if (isTeleport)
			{
				// The cast throws for any other result type, so only displacement results may be
				// routed here.
				DisplacementComponentResult result = (DisplacementComponentResult) componentResult;
				yield return PlayTeleportEffect(result);
			}
			else
			{
				DisplacementComponentResult result = (DisplacementComponentResult) componentResult;
				yield return PlaySwapEffect(result);
			}
		}

		public IEnumerator OnPostAttackOnTarget( ComponentResult componentResult )
		{
			yield return null;
		}

		/// <summary>
		/// Returns false in teleport or swap mode without doing anything. In drag mode it starts
		/// the slide without waiting and returns true at once, so the caller carries on while the
		/// unit is still moving.
		/// </summary>
		public bool OnFinalImpact( ComponentResult componentResult )
		{
			if (isTeleport || isSwap) return false;
			
			DisplacementComponentResult result = (DisplacementComponentResult) componentResult;
			StartCoroutine(PlayAnimatedMovement(result));
			
			return true;
		}

		public IEnumerator PlayTeleportEffect(DisplacementComponentResult result)
		{
			// The sound info is fetched once and stored in the shared static field; later
			// teleports and swaps reuse it.
			audioService.PlayFX(audioInfoDisplacement ?? (audioInfoDisplacement = audioService.GetAudioInfo(10409338)));

			UnitModel targetUnit = result.targetUnit;
			GameObject targetUnitGO = unitViewService.GetGameObject(targetUnit);
			UnitView targetUnitView = targetUnitGO.GetComponent<UnitView>();
			
			// The portal is placed on the target's current spot. The disappear particles play only
			// when a portal object is assigned.
			if (teleportPortalEffect != null)
			{
				teleportPortalEffect.transform.position = targetUnitGO.transform.position;
				teleportPortalEffect.SetActive(true);
				
				disappearParticles.Play();
			}

			float duration = disappearDuration;
			float elapsed = 0f;
			// Because elapsed is added after the frame yields, u rarely lands on 1. For example,
			// with a 1 s duration and 0.3 s frames, u runs 0, 0.3, 0.6, 0.9, and then elapsed 1.2
			// ends the loop.
			while (elapsed <= duration)
			{
				float u = elapsed / duration;
				
				float scale = disappearScaleCurve.Evaluate(u);
				float height = disappearHeightCurve.Evaluate(u);

				targetUnitView.modelMarker.transform.localScale = new Vector3(scale, scale, scale);
				targetUnitView.modelMarker.transform.localPosition = new Vector3(0f, height, 0f);
				
				yield return null;
				elapsed += Time.deltaTime;
			}
			
			// The destination is resolved after the disappear phase, so the jump happens while the
			// unit is shrunk out of view.
			TileModel dstTile = currentMatchService.currentMatch.map.grid.GetTileByUid(result.dstTileUid);
			Vector3 targetPosition = gridService.TileToWorld(dstTile.position);

			if (teleportPortalEffect != null)
			{
				teleportPortalEffect.transform.position = targetPosition;
				
				reappearParticles.Play();
			}
			
			// Moves the whole unit view while the model marker keeps its local offset, so the
			// reappear curves play relative to the new tile.
			targetUnitView.transform.position = targetPosition;

			duration = reappearDuration;
			elapsed = 0f;
			while (elapsed <= duration)
			{
				float u = elapsed / duration;
				
				float scale = reappearScaleCurve.Evaluate(u);
				float height = reappearHeightCurve.Evaluate(u);

				targetUnitView.modelMarker.transform.localScale = new Vector3(scale, scale, scale);
				targetUnitView.modelMarker.transform.localPosition = new Vector3(0f, height, 0f);
				
				yield return null;
				elapsed += Time.deltaTime;
			}
			
			// Clears the height offset left by the last curve sample, since the loop seldom
			// evaluates u = 1 exactly.
			targetUnitView.modelMarker.transform.localPosition = Vector3.zero;
			targetUnitView.transform.localScale = Vector3.one;

			if (teleportPortalEffect != null) teleportPortalEffect.SetActive(false);
		}

		/// <summary>
		/// Moves the target's root object from its current position to the destination tile. The
		/// movement effect follows it each frame.
		/// </summary>
		private IEnumerator PlayAnimatedMovement(DisplacementComponentResult result)
		{
			UnitModel targetUnit = result.targetUnit;
			GameObject targetUnitGO = unitViewService.GetGameObject(targetUnit);
			
			if (movementEffect != null)
			{
				movementEffect.transform.position = targetUnitGO.transform.position;
				movementEffect.SetActive(true);
				
				movementParticles.Play();
			}
			
			Vector3 startPosition = targetUnitGO.transform.position;
			TileModel dstTile = currentMatchService.currentMatch.map.grid.GetTileByUid(result.dstTileUid);
			Vector3 targetPosition = gridService.TileToWorld(dstTile.position);

			// The duration scales with the absolute tile distance, for example 0.2 × |-2| = 0.4 s.
			float duration = movementSpeed * Math.Abs(displacementComponentModel.distance);
			float elapsed = 0f;
			while (elapsed <= duration)
			{
				float u = elapsed / duration;
				float curveU = movementCurve.Evaluate(u);
				
				targetUnitGO.transform.position = Vector3.Lerp(startPosition, targetPosition, curveU);
				
				if (movementEffect != null)
				{
					movementEffect.transform.position = targetUnitGO.transform.position;
				}

				yield return null;
				elapsed += Time.deltaTime;
			}
			
			// Snaps the unit exactly onto the tile, since the last loop sample is usually short of
			// u = 1.
			targetUnitGO.transform.position = targetPosition;
			
			if (movementEffect != null)
			{
				// Stops emission, then waits until the live particles die out before hiding the
				// effect, so the trail fades rather than vanishing.
				movementParticles.Stop();
				while (movementParticles.IsAlive())
				{
					yield return null;
				}
				movementEffect.SetActive(false);
			}
		}

		/// <summary>
		/// The source is this component's own unit and the target is the result's unit. Both shrink
		/// together, trade places, then grow back together.
		/// </summary>
		private IEnumerator PlaySwapEffect(DisplacementComponentResult result)
		{
			audioService.PlayFX(audioInfoDisplacement ?? (audioInfoDisplacement = audioService.GetAudioInfo(10409338)));

			UnitView sourceUnitView = unitView;
			UnitModel targetUnit = result.targetUnit;
			GameObject targetUnitGO = unitViewService.GetGameObject(targetUnit);
			UnitView targetUnitView = targetUnitGO.GetComponent<UnitView>();
			
			// Each effect is detached from its parent so it stays in world space while the units
			// move. Both are parented back at the end.
			if (swapSourceEffects != null)
			{
				swapSourceEffects.transform.parent = null;
				swapSourceEffects.transform.position = sourceUnitView.transform.position;
				swapSourceEffects.SetActive(true);
				swapSourceDisappearParticles.Play();
			}
			if (swapTargetEffects != null)
			{
				swapTargetEffects.transform.parent = null;
				swapTargetEffects.transform.position = targetUnitGO.transform.position;
				swapTargetEffects.SetActive(true);
				swapTargetDisappearParticles.Play();
			}

			float duration = swapDisappearDuration;
			float elapsed = 0f;
			// Both units use the same curve values each frame, so they disappear in step.
			while (elapsed <= duration)
			{
				float u = elapsed / duration;
				
				float scale = swapDisappearScaleCurve.Evaluate(u);
				float height = swapDisappearHeightCurve.Evaluate(u);

				sourceUnitView.modelMarker.transform.localScale = new Vector3(scale, scale, scale);
				sourceUnitView.modelMarker.transform.localPosition = new Vector3(0f, height, 0f);
				
				targetUnitView.modelMarker.transform.localScale = new Vector3(scale, scale, scale);
				targetUnitView.modelMarker.transform.localPosition = new Vector3(0f, height, 0f);
				
				yield return null;
				elapsed += Time.deltaTime;
			}
			
			// The source goes to the destination tile and the target goes to the source tile, so
			// the two exchange positions.
			TileModel dstTile = currentMatchService.currentMatch.map.grid.GetTileByUid(result.dstTileUid);
			Vector3 sourceNewPosition = gridService.TileToWorld(dstTile.position);
			
			TileModel srcTile = currentMatchService.currentMatch.map.grid.GetTileByUid(result.srcTileUid);
			Vector3 targetNewPosition = gridService.TileToWorld(srcTile.position);
			
			sourceUnitView.transform.position = sourceNewPosition;
			targetUnitView.transform.position = targetNewPosition;

			if (swapSourceEffects != null)
			{
				swapSourceEffects.transform.position = sourceNewPosition;
				swapSourceReappearParticles.Play();
			}
			if (swapTargetEffects != null)
			{
				swapTargetEffects.transform.position = targetNewPosition;
				swapTargetReappearParticles.Play();
			}

			duration = swapReappearDuration;
			elapsed = 0f;
			while (elapsed <= duration)
			{
				float u = elapsed / duration;
				
				float scale = swapReappearScaleCurve.Evaluate(u);
				float height = swapReappearHeightCurve.Evaluate(u);

				sourceUnitView.modelMarker.transform.localScale = new Vector3(scale, scale, scale);
				sourceUnitView.modelMarker.transform.localPosition = new Vector3(0f, height, 0f);
				
				if (targetUnitView != null)
				{
					targetUnitView.modelMarker.transform.localScale = new Vector3(scale, scale, scale);
					targetUnitView.modelMarker.transform.localPosition = new Vector3(0f, height, 0f);
				}
				
				yield return null;
				elapsed += Time.deltaTime;
			}

			// Resets marker scale, marker position and root scale so both units are left in their
			// default pose after the last curve sample.
			sourceUnitView.modelMarker.transform.localScale = Vector3.one;
			sourceUnitView.modelMarker.transform.localPosition = Vector3.zero;
			sourceUnitView.transform.localScale = Vector3.one;
			
			if (targetUnitView != null)
			{
				targetUnitView.modelMarker.transform.localScale = Vector3.one;
				targetUnitView.modelMarker.transform.localPosition = Vector3.zero;
				targetUnitView.transform.localScale = Vector3.one;
			}

			if (swapSourceEffects != null)
			{
				swapSourceEffects.transform.parent = sourceUnitView.transform;
				swapSourceEffects.SetActive(false);
			}
			if (swapTargetEffects != null)
			{
				swapTargetEffects.transform.parent = sourceUnitView.transform;
				swapTargetEffects.SetActive(false);
			}
		}
	}
}

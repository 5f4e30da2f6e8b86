/*
 * Moves a unit's transform along a smoothed curve and can chain a charge onto the move, all inside
 * one coroutine, while it sets animator flags, plays the idle and move effects, drives the camera
 * and dispatches completedMoveSignal. Init must run first, because it caches the UnitView, the
 * animator, the movement settings and the effect infos that every other method reads. Interrupt, a
 * running coroutine and a newly started one coordinate through three fields: isMovingAlongPath,
 * isInterrupted and currentDestinationTileId. When a request arrives for a different destination,
 * it raises isInterrupted so that the running loop stops on its next frame. When a move ends, a
 * unit whose main attack component cannot move and act is entrenched.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using System;
using System.Linq;

namespace RalveZa {

	public class UnitMovementView : View {

		[Inject]
		public IAudioService audioService { get; set; }

		[Inject]
		public IMatchGridService gridService { get; set; }

		[Inject]
		public ICurrentMatchService currentMatchService { get; set; }

		[Inject]
		public IMatchCameraService matchCameraService { get; set; }

		[Inject]
		public IGameObjectService<LootModel> lootGameObjectService { get; set; }

		[Inject]
		public LootCollectedSignal lootCollectedSignal { get; set; }

		[Inject]
		public IUnitIndicatorsService unitIndicatorsService { get; set; }

		[Inject]
		public UnitActionSystemController unitActionSystemController{ get; set; }

		[Inject]
		public IFxService fxService { get; set; }
		/// <summary>
		/// The infos are built in Init, and the handles are created lazily on first play and then
		/// reused for later moves.
		/// </summary>
		public FxInfo idleFxInfo { get; private set; }
		public FxInfo moveFxInfo { get; private set; }
		public FxHandle idleFxHandle { get; private set; }
		public FxHandle moveFxHandle { get; private set; }


		/// <summary>
		/// Listeners may receive this signal on several frames of one move, because it is
		/// dispatched on each frame inside the stop distance and again when the move finishes.
		/// </summary>
		public readonly Signal completedMoveSignal = new Signal();

		private UnitView unitView;
		private bool isMovingAlongPath = false;
		[Range(0f, 0.2f)]
		public float stopWalkDistance = 0.05f;
		/// <summary>
		/// Scales the distance covered each frame, and so also the time a move takes.
		/// </summary>
		public float movementSpeedMultiplier = 1f;

		private TurboAnimatorWrapper animator;
		private UnitMovementSettingsVO movementSettings;
		/// <summary>
		/// While this is false, UpdateIdleEffect does nothing.
		/// </summary>
		private bool idleEffectUsed = true;
		/// <summary>
		/// Holds the uid of the last tile of the tile-based move in progress, or -1 when there is
		/// none.
		/// </summary>
		private int currentDestinationTileId = -1;
		/// <summary>
		/// The running coroutine polls this flag every frame and clears it.
		/// </summary>
		private bool isInterrupted = false;
		private static AudioInfoVO audioInfo;

		/// <summary>
		/// Ends by starting the idle effect, because the unit begins at rest.
		/// </summary>
		public void Init(){
			unitView = GetComponent<UnitView>();
			unitView.SetEntrenchedState(false);

			isMovingAlongPath = false;
			animator = unitView.animator;
			movementSettings = unitView.prefabSettings.movementSettings;

			idleFxInfo = fxService.CreateFxInfo(movementSettings.idelFX,unitView.effectsContainer.transform);
			moveFxInfo = fxService.CreateFxInfo(movementSettings.moveFX, unitView.effectsContainer.transform);

			UpdateIdleEffect(true);
		}

		protected override void OnDestroy() {
			StopAllCoroutines();
			base.OnDestroy();
		}

		/// <summary>
		/// When disabling, the effect is stopped before the flag is cleared, because
		/// UpdateIdleEffect returns early once the flag is false and the stop would otherwise be
		/// skipped.
		/// </summary>
		public void SetIdleEffectUsed(bool active){
			if(active){
				idleEffectUsed = true;
				if(isMovingAlongPath == false) {
					UpdateIdleEffect(true);
				}
			} else {
				UpdateIdleEffect(false);
				idleEffectUsed = false;
			}
		}

		/// <summary>
		/// Returns without doing anything when the idle effect is disabled or when no idle info was
		/// created.
		/// </summary>
		public void UpdateIdleEffect(bool active){
			if(idleEffectUsed == false) { return; }
			if(idleFxHandle == null && idleFxInfo != null) {
				idleFxHandle = fxService.CreateFxHandle(idleFxInfo);
			}
			if(idleFxHandle != null) {
				if(active) {
					idleFxHandle.Play();
				} else {
					idleFxHandle.Stop();
				}
			}
		}
		
		/// <summary>
		/// Clearing the destination means a later request for the same tile is not mistaken for the
		/// move already running. The flag is raised only during a move, so no stale interruption is
		/// left for the next move.
		/// </summary>
		public void Interrupt(){
			currentDestinationTileId = -1;

			if(isMovingAlongPath && isInterrupted == false){
				isInterrupted = true;
			}
		}

		public bool IsMovingAlongPath(){
			return isMovingAlongPath;
		}

		public class UnitMovementData {
			public TileModelCollection followPath;
			public TileModelCollection chargePath;
			public List<TileModel> pathCorners;
			public bool charging;
			public UniformPolyCurve movementPolyCurve;
			public bool moveCamera;
		}

		//this movement coroutine does both movement and charging, because it can need to chain them
		public IEnumerator MoveAlongPathCoroutine(UnitMovementData movementData, bool runByCommand = false) {
			MoveAlongPathCoroutine_isRunning = true;
        
			bool domove = true;
			List<AttackComponentModel> attackComponents = unitView.associatedUnit.GetAttackComponents();//first attack component should always be the main AC

			// With no curve given, followPath must include the start tile plus at least one more
			// tile. A charge with a shorter path skips the walk and goes straight to the charge
			// phase.
			if(movementData.movementPolyCurve == null && movementData.followPath.Count < 2){
				if(movementData.charging) {
					domove = false;
				} else {
					//Error: Path must be at least 2 tiles long, with the first one always being the unit's current position.
					Logger.Error("Path must be at least 2 tiles long, with the first one always being the unit's current position.");
					MoveAlongPathCoroutine_isRunning = false;
					yield break;
				}
			}

			if(domove == true){
				if(isMovingAlongPath){
					// The request matches the move already running, so the walk is not restarted.
					if(movementData.followPath.Last().uid == currentDestinationTileId){//units can drag ontop of themselves, so an overlapping check is all I need
						if(runByCommand) {//this was called by the unitActionSystem and we should await until the unit is done moving
							while(isMovingAlongPath == true){
								yield return null;
							}
							currentDestinationTileId = -1;
						}
						MoveAlongPathCoroutine_isRunning = false;
						yield break;
					} else {
						// A different destination interrupts the running walk, and the one-frame
						// yield gives that loop a chance to see the flag and stop.
						isInterrupted = true;
						yield return null;
					}
				}
				// Destination bookkeeping applies only to tile-based paths, so moves along a given
				// curve are never rejected as duplicates.
				if(movementData.movementPolyCurve == null) {
					if(currentDestinationTileId == movementData.followPath.Last().uid){
						yield break;
					}
					currentDestinationTileId = movementData.followPath.Last().uid;
				}

				if(movementData.followPath.Count > 0){
					UniformPolyCurve movementPolyCurve = movementData.movementPolyCurve == null ? TileCollectionToPolyCurve(movementData.followPath) : movementData.movementPolyCurve;

					isMovingAlongPath = true;

					if(animator) {
						animator.SetBool("is_moving", true);
					}
					UpdateIdleEffect(false);

					if(moveFxHandle == null && moveFxInfo != null) {
						moveFxHandle = fxService.CreateFxHandle(moveFxInfo);
					}
					if(moveFxHandle != null) {
						moveFxHandle.Play();
					}

					// Progress is measured by distance at a constant maxSpeed. For example,
					// maxSpeed 4, deltaTime 0.02 and multiplier 1 give 0.08 units per frame, so a
					// curve of length 2 takes 25 frames, and u is clamped to 1 on the last frame.
					float distanceMoved = 0f;
					float currentSpeed = movementSettings.maxSpeed;
					Vector3 endPosition = movementPolyCurve.points[movementPolyCurve.points.Length-1];

					int moveFrame = 0;//frame at which was moved, so we can stop 1 frame after we start(used to stop overlapping interruptions on movment callbacks)
					while(distanceMoved < movementPolyCurve.length){
						moveFrame++;
						distanceMoved += currentSpeed * Time.deltaTime * movementSpeedMultiplier;
						float u = Mathf.Clamp01(distanceMoved/movementPolyCurve.length);

						transform.position = movementPolyCurve.Evaluate(u);

						// The look point is 0.2 units farther along the curve, and its height is
						// set to the unit's own, so the unit turns only about the vertical axis.
						float lookU = (distanceMoved+0.2f) / movementPolyCurve.length;
						Vector3 lookAtPos = movementPolyCurve.Evaluate(lookU);
						lookAtPos.y = transform.position.y;
						transform.LookAt(lookAtPos, Vector3.up);

						float distanceFromEnd = Vector3.Distance(endPosition, transform.position);
						// The walk animation is stopped and the plain-move completion dispatched a
						// little before the end point, so both happen before the unit arrives.
						if(distanceFromEnd < movementSettings.maxSpeed * stopWalkDistance){
							if(animator) {
								animator.SetBool("is_moving", false);
							}
							if(movementData.charging == false) {
								completedMoveSignal.Dispatch();
							}
						}

						if(movementData.moveCamera) {
							matchCameraService.FollowCurve(movementPolyCurve, u);
						}

						// From the second frame on, an interruption ends the walk with the same
						// cleanup as a normal finish, but with no stop sound and with entrenchment
						// cleared. On the first frame the flag is only cleared.
						if(isInterrupted){
							isInterrupted = false;
							if(moveFrame > 1){
								isMovingAlongPath = false;

								if(animator) {
									animator.SetBool("is_moving", false);
								}

								unitView.SetEntrenchedState(false);
								completedMoveSignal.Dispatch();
								UpdateIdleEffect(true);
								if(moveFxHandle != null) {
									moveFxHandle.Stop();
								}
								yield break;
							}
						}

						yield return null;
					}

					// The move effect keeps playing here, so a chained charge continues it; it is
					// stopped at the end of the coroutine.
					audioService.PlayFX(unitView.audioInfoStop, 1f);
					isMovingAlongPath = false;

					if (animator != null) {
						animator.SetBool("is_moving", false);
					}
				}
			}

			// The charge plays the rearing trigger, turns toward the last chargePath tile, waits
			// for the rearing animation and then runs along chargePath. Interruption is checked
			// during each of these steps.
			if(movementData.charging){//charging in and of itself is a distinct movement type, IMHO
				isMovingAlongPath = true;

				if(animator) {
					animator.SetTrigger("on_rearing");
				}

				Vector3 chargeDest = gridService.TileToWorld(movementData.chargePath[movementData.chargePath.Count-1].position);

				//rotate the player to be able to charge in the correct direction
				Quaternion startRotation = transform.localRotation;
				// LookAt is used only to capture the target rotation; the unit is then turned from
				// the start rotation over 0.2 seconds.
				transform.LookAt(chargeDest, Vector3.up);	// rotate upright
				Quaternion targetRotation = transform.localRotation;
				float diff = Mathf.Abs(Quaternion.Dot(startRotation,targetRotation));
				float timeElapsed = 0;
				float duration = 0.20f;
				while (timeElapsed < duration) {
					if(isInterrupted) {
						StopInterruptedCharge();
						yield break;
					}
					float u = timeElapsed / duration;
					transform.localRotation = Quaternion.Lerp(startRotation, targetRotation, u);
					timeElapsed += Time.deltaTime;
					yield return null;
				}
				transform.localRotation = targetRotation;

				float timeForStartingAnim = Time.time;
				bool hasTimedOut = false;
				// Waits while layer 0 is in the rearing state, but gives up after 3 seconds and
				// logs an error so that the charge still proceeds.
				while(animator!=null && animator.GetCurrentAnimatorStateInfo(0).IsName("rearing") && hasTimedOut == false) {
					yield return null;
					if(isInterrupted) {
						break;
					}
					if(Time.time - timeForStartingAnim > 3f) {
						hasTimedOut = true;
						Logger.Error("Rearing animation timed out");
					}
				}

				if(isInterrupted) {
					StopInterruptedCharge();
					yield break;
				}

				// The charge loop mirrors the walk loop, but it uses the is_charging flag and
				// always dispatches completion near the end.
				UniformPolyCurve chargePolyCurve = TileCollectionToPolyCurve(movementData.chargePath);
				isMovingAlongPath = true;

				if(animator) {
					animator.SetBool("is_charging", true);
				}

				if(moveFxHandle == null && moveFxInfo != null){
					moveFxHandle = fxService.CreateFxHandle(moveFxInfo);
				}
				if(moveFxHandle != null) {
					moveFxHandle.Play();
				}

				float distanceMoved = 0f;
				float currentSpeed = movementSettings.maxSpeed;
				Vector3 endPosition = chargePolyCurve.points[chargePolyCurve.points.Length-1];

				int moveFrame = 0;
				while(distanceMoved < chargePolyCurve.length){
					moveFrame++;
					distanceMoved += currentSpeed * Time.deltaTime * movementSpeedMultiplier;
					float u = Mathf.Clamp01(distanceMoved/chargePolyCurve.length);

					transform.position = chargePolyCurve.Evaluate(u);

					//adjust the rotation 0.2 tile ahead to look smoother between each segment of movement
					float lookU = (distanceMoved+0.2f) / chargePolyCurve.length;
					Vector3 lookAtPos = chargePolyCurve.Evaluate(lookU);
					lookAtPos.y = transform.position.y;
					transform.LookAt(lookAtPos, Vector3.up);

					//make sure we actually animate the stop before finishing the movement
					float distanceFromEnd = Vector3.Distance(endPosition, transform.position);
					if(distanceFromEnd < movementSettings.maxSpeed * stopWalkDistance){
						if(animator) {
							animator.SetBool("is_charging", false);
						}
						completedMoveSignal.Dispatch();
					}

					if(movementData.moveCamera) {
						matchCameraService.FollowCurve(chargePolyCurve, u);
					}

					if(isInterrupted){
						isInterrupted = false;
						if(moveFrame > 1){
							isMovingAlongPath = false;

							if(animator) {
								animator.SetBool("is_charging", false);
							}

							unitView.SetEntrenchedState(false);
							completedMoveSignal.Dispatch();
							UpdateIdleEffect(true);
							if(moveFxHandle != null) {
								moveFxHandle.Stop();
							}
							yield break;
						}
					}

					yield return null;
				}

				audioService.PlayFX(unitView.audioInfoStop, 1f);
				isMovingAlongPath = false;

				if(animator != null){
					animator.SetBool("is_charging", false);
				}
			}

			//movement hasen't been used and there's no ongoing move command, so we can entrench
			if(attackComponents.Count > 0){
				if(attackComponents[0].canMoveAndAct == false){
					unitView.SetEntrenchedState(true);
				}
			}

			// Completion is dispatched again here, after any near-end dispatches from the loops.
			completedMoveSignal.Dispatch();

			UpdateIdleEffect(true);

			if(moveFxHandle != null) {
				moveFxHandle.Stop();
			}

			// Clearing the destination lets a later command to the same tile run as a new move.
			if(runByCommand) {
				currentDestinationTileId = -1;
			}
		}

		/// <summary>
		/// Applies the same cleanup as the interruption branch of the loops, for a charge stopped
		/// during the turn or the rearing wait.
		/// </summary>
		private void StopInterruptedCharge() {
			isInterrupted = false;
			isMovingAlongPath = false;
			if(animator) {
				animator.SetBool("is_charging", false);
			}
			unitView.SetEntrenchedState(false);
			completedMoveSignal.Dispatch();
			UpdateIdleEffect(true);
			if(moveFxHandle != null) {
				moveFxHandle.Stop();
			}
		}

		/// <summary>
		/// Control points are the first tile, the midpoints between consecutive tiles and the last
		/// tile; for tiles A, B and C they are A, (A+B)/2, (B+C)/2 and C. The degree-3 spline then
		/// rounds each corner between midpoints. Positions use the unit's movement type flag.
		/// </summary>
		private UniformPolyCurve TileCollectionToPolyCurve(TileModelCollection tiles) {
			UnitMovementType flag = unitView.associatedUnit.movementTypeFlag;
			NURBSpline spline = new NURBSpline(3);
			if(tiles.Count > 0){
				spline.AppendPoint(gridService.TileToWorld(tiles[0].position, flag));
				Vector3 p = Vector3.zero;
				for(int i=1;i<tiles.Count;i++){
					Vector3 previous = gridService.TileToWorld(tiles[i-1].position, flag);
					p = gridService.TileToWorld(tiles[i].position, flag);
					spline.AppendPoint((previous + p)/2f);
				}
				spline.AppendPoint(p);
			}
			return new UniformPolyCurve(spline, 8, 0.05f);
		}

		bool MoveAlongPathCoroutine_isRunning;
	}
}

/*
 * Plays the visuals for one unit boarding another. The unit first moves through the movement
 * visual, then loader and unit turn to face each other. The loader plays its special animation
 * when its isSenso flag is set, the unit hops into the loader while shrinking, and the loader
 * turns back. Afterwards the boarding unit's object is destroyed and the loader's occupancy
 * indicator is refreshed. Playback end is signalled in playback mode, and post-load results go to
 * matching command visuals. Fixed waits in PlayLoadCommandVisuals set the timing, while RotateUnit
 * and DoUnitJump run as separate coroutines alongside them.
 */
using System.Collections;
using UnityEngine;

namespace RalveZa
{
	public class LoadComponentVisual : ComponentVisual
	{
		/// <summary>
		/// Set at the start of PlayCommandVisuals and read by PlayLoadCommandVisuals, which depends
		/// on it being assigned first.
		/// </summary>
		private LoadUnitCommandResult commandResult;

		[Inject] public IMatchCameraService matchCameraService { get; set; }
		[Inject] public IGameObjectService<UnitModel> unitViewService { get; set; }
		[Inject] public IGameObjectService<UnitModel> unitGameObjectService { get; set; }
		
		[Inject] public VisualPlaybackCommandEndedSignal visualPlaybackCommandEndedSignal { get; set; }
		
		[Inject] public IAudioService audioService { get; set; }
		
		public static AudioInfoVO audioInfo;

		public override ComponentType GetComponentType()
		{
			return ComponentType.LOAD;
		}

		public IEnumerator PlayCommandVisuals (LoadUnitCommandResult result, PlayerCommandExecutionMode visualMode, LoadUnitVisualPlayerCommand command) {

			commandResult = result;
			
			MovementComponentVisual movementComponent = unitView.GetVisualComponent<MovementComponentVisual>();
			// Waits for the whole move to finish before boarding begins.
			yield return movementComponent.PlayMovePartCommandVisuals(commandResult, visualMode, command);

			yield return PlayLoadCommandVisuals(visualMode);
		}
		
		protected IEnumerator PlayLoadCommandVisuals(PlayerCommandExecutionMode visualMode)
		{

			// The camera moves only in playback mode, and only when the loader's tile is outside
			// the focus area. The method waits for the camera to arrive.
			if (visualMode == PlayerCommandExecutionMode.Playback)
			{
				TileModel currentTile = commandResult.loaderUnit.currentTile;
				
				// Hacky way, used before the unit fully moves.
				if (!matchCameraService.IsInFocusArea(currentTile))
				{
					yield return StartCoroutine(matchCameraService.CenterOntoCoroutine(new [] { currentTile }));
				}
			}
			
			GameObject loaderGo = unitViewService.GetGameObject(commandResult.loaderUnit);
			UnitView loaderView = loaderGo.GetComponent<UnitView>();

			if (loaderView == null)
			{
				Logger.Warn("Unit View is not attached to a unit game object", loaderGo);
				yield break;
			}
			
			GameObject unitGo = unitViewService.GetGameObject(commandResult.unit);
			// This local unitView is the boarding unit's view and hides the inherited field of the
			// same name for the rest of the method.
			UnitView unitView = unitGo.GetComponent<UnitView>();


			Vector3 loaderPos = loaderView.transform.position;
			Vector3 unitPos = unitView.transform.position;
			Quaternion loaderBeginningRot = loaderView.transform.rotation;
			Quaternion unitBeginningRot = unitView.transform.rotation;
			Quaternion loaderLook = Quaternion.LookRotation(unitPos - loaderPos);
			Quaternion unitLook = Quaternion.LookRotation(loaderPos - unitPos);

			float rotDuration = 0.2f;
			StartCoroutine(RotateUnit(loaderView.transform, loaderBeginningRot, loaderLook, rotDuration));
			StartCoroutine(RotateUnit(unitView.transform, unitBeginningRot, unitLook, rotDuration));

			// The wait matches the rotation time so both turns end before the next step.
			yield return new WaitForSeconds(rotDuration);

			if (commandResult.loaderUnit.isSenso)
			{
				loaderView = unitGameObjectService.GetGameObject(commandResult.loaderUnit).GetComponent<UnitView>();
				loaderView.animator.SetTrigger("on_action_special");
			}
			
			// After the first turn come a 0.75 s pause, a 0.5 s jump, another 0.75 s pause and a
			// 0.2 s turn back, about 2.4 s in all counting the first turn.
			yield return new WaitForSeconds(0.75f);

			StartCoroutine(DoUnitJump(unitView.transform, unitPos, loaderPos, 0.5f));

			yield return new WaitForSeconds(0.5f);

			yield return new WaitForSeconds(0.75f);

			StartCoroutine(RotateUnit(loaderView.transform, loaderLook, loaderBeginningRot, rotDuration));

			yield return new WaitForSeconds(rotDuration);

			// The boarding unit's object is destroyed only after the jump and the return turn, so
			// the animation finishes on screen first.
			unitViewService.DestroyGameObject(commandResult.unit);
			loaderView.unitIndicator.RefreshOccupancyIndicator();

			if (visualMode == PlayerCommandExecutionMode.Playback)
			{
				visualPlaybackCommandEndedSignal.Dispatch(true);
			}

			if (unitView != null)
			{
				// Post Load Blocks
				foreach (ComponentResult componentResult in commandResult.componentResults)
				{
					ICommandComponentVisual commandComponentVisual;

					if (unitView.commandComponentVisualDictionary.TryGetValue(componentResult.componentType,
						out commandComponentVisual))
					{
						StartCoroutine(commandComponentVisual.OnPostLoad(componentResult));
					}
				}
			}
		}
		
		private IEnumerator RotateUnit(Transform unitTf, Quaternion fromQ, Quaternion toQ, float duration)
		{
			float timeElapsed = 0f;

			// Uses < and makes no final assignment after the loop. For example, with 0.2 s and
			// 0.06 s frames, the fractions are 0, 0.3, 0.6 and 0.9.
			while (timeElapsed < duration)
			{
				float percent = timeElapsed / duration;
				unitTf.rotation = Quaternion.Lerp(fromQ, toQ, percent);

				timeElapsed += Time.deltaTime;

				yield return null;
			}
		}

		private IEnumerator DoUnitJump(Transform tf, Vector3 from, Vector3 to, float duration)
		{
			float timeElapsed = 0f;
			
			audioService.PlayFX(audioInfo ?? (audioInfo = audioService.GetAudioInfo(-326690617)));
						
			while (timeElapsed < duration)
			{
				float percent = timeElapsed / duration;
				Vector3 jumpPos = Vector3.Lerp(from, to, percent);
				// Height is an absolute world Y on a parabola peaking at 0.2 halfway. For example,
				// percent 0 gives 0, 0.25 gives 0.15 and 0.5 gives 0.2.
				jumpPos.y = (1f - Mathf.Pow((percent - 0.5f) * 2f, 2)) * 0.2f;

				tf.position = jumpPos;

				// The scale shrinks linearly as the unit nears the loader, for example to 0.5 at
				// the halfway point.
				float scl = (1f - percent);
				tf.localScale = new Vector3(scl, scl, scl);

				timeElapsed += Time.deltaTime;

				yield return null;
			}
		}
	}
}

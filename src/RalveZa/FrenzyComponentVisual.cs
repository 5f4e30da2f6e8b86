/*
 * Shows a unit's frenzy state by blending the animator's special-state weight and playing a
 * looping sound while the state lasts. Most lifecycle hooks pass their result to
 * UpdateFrenzyEffect. It starts the effect when the result reports frenzy and the effect is not
 * yet active, and stops it whenever the result reports no frenzy. The isActive flag keeps repeated
 * frenzy results from restarting the fade or replaying the enabled sound. The loop handle is
 * released on stop and when the object is destroyed.
 */
using System.Collections;
using UnityEngine;


namespace RalveZa
{
	public class FrenzyComponentVisual : ComponentVisual, ICommandComponentVisual
	{
		[Inject] public PlayerSelectedTileSignal enabledStateTileSelectedSignal { get; set; }
		[Inject] public IAudioService audioService { get; set; }
		
		/// <summary>
		/// Set only while the looping sound plays. It is used to stop that sound and to avoid
		/// starting a second loop.
		/// </summary>
		private AudioHandle audioHandle;
		
		private const float FRENZY_TRANSITION_DURATION = 0.5f;
		
		private bool isActive;
		
		private static AudioInfoVO audioInfoLoop, audioInfoEnabled;

		public override IEnumerator OnSync(ComponentResult componentResult)
		{
			UpdateFrenzyEffect(componentResult);
			
			yield break;
		}

		protected void OnDestroy()
		{
			StopSound();
		}

		public override ComponentType GetComponentType()
		{
			return ComponentType.FRENZY;
		}

		public IEnumerator OnPostAttack(ComponentResult componentResult)
		{
			UpdateFrenzyEffect(componentResult);
			
			yield return null;
		}

		public IEnumerator OnPostMovePreAttack(ComponentResult componentResult)
		{
			yield break;
		}

		public IEnumerator OnPostMove(ComponentResult componentResult)
		{
			UpdateFrenzyEffect(componentResult);
			
			yield return null;
		}
		
		public IEnumerator OnPreEndTurn(ComponentResult componentResult)
		{
			// Unlike the other hooks, this returns a null enumerator instead of an empty one.
			return null;
		}

		public IEnumerator OnPostNewTurn(ComponentResult componentResult)
		{
			UpdateFrenzyEffect(componentResult);
			
			yield return null;
		}

		public IEnumerator OnPostCreate(ComponentResult componentResult)
		{
			UpdateFrenzyEffect(componentResult);
			
			yield return null;
		}

		public IEnumerator OnPostLoad(ComponentResult componentResult)
		{
			yield break;
		}

		public IEnumerator OnPostUnloadTarget(ComponentResult componentResult)
		{
			UpdateFrenzyEffect(componentResult);
			
			yield return null;
		}

		public IEnumerator OnPostUnloadSource(ComponentResult componentResult)
		{
			yield break;
		}

		private void UpdateFrenzyEffect(ComponentResult componentResult)
		{
			FrenzyComponentResult frenzyComponentResult = (FrenzyComponentResult) componentResult;
			
			// The stop path runs on every non-frenzy result, even when the effect is already
			// inactive, and each time starts a new fade toward 0 from the current weight.
			if (!frenzyComponentResult.inFrenzy)
			{
				StopFrenzyEffect();
			}
			else if (!isActive)
			{
				StartFrenzyEffect();
			}
		}

		private void StartFrenzyEffect()
		{
			isActive = true;
			
			PlaySound();
			FadeSpecialState(1f, FRENZY_TRANSITION_DURATION);
		}

		private void StopFrenzyEffect()
		{
			isActive = false;

			StopSound();
			FadeSpecialState(0f, FRENZY_TRANSITION_DURATION);
		}
		
		private void PlaySound()
		{
			if (audioHandle == null)
			{
				// The loop starts only when none is playing, but the enabled one-shot plays on
				// every call.
				audioHandle = audioService.PlayFX(audioInfoLoop ?? (audioInfoLoop = audioService.GetAudioInfo(1556495208)), 1f, true);	
			}
			
			audioService.PlayFX(audioInfoEnabled ?? (audioInfoEnabled = audioService.GetAudioInfo(-877613059)));
		}

		private void StopSound()
		{
			if (audioHandle != null)
			{
				audioService.StopFX(audioHandle);
				audioHandle = null;
			}
		}
		
		private void FadeSpecialState(float targetValue, float duration)
		{
			StartCoroutine(FadeSpecialStateCoroutine(targetValue, duration));
		}

		private IEnumerator FadeSpecialStateCoroutine(float targetValue, float duration)
		{
			// Fades linearly from the current weight. For example, fading from 0.4 to 1 over 0.5 s
			// gives 0.7 after 0.25 s.
			float stateStart = unitView.animator.GetFloat("special_state_weight");
			
			float elapsed = 0f;
			while (elapsed <= duration)
			{
				float progress = elapsed / duration;
				float stateValue = stateStart + (targetValue - stateStart) * progress;

				unitView.animator.SetFloat("special_state_weight", stateValue);
				
				yield return null;
				elapsed += Time.deltaTime;
			}
			
			// Sets the exact target weight, since the loop's last step is usually short of
			// progress 1.
			unitView.animator.SetFloat("special_state_weight", targetValue);
		}
	}
}

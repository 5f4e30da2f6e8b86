/*
 * Spawns a super power's fx and sound at its building when the activate indicator fires for a
 * building owned by the current player, and removes them on deactivation. Listeners bind in a
 * coroutine once injection has filled the signal properties, and unbind when the component is
 * disabled.
 */
using strange.extensions.mediation.impl;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa
{
	[System.Serializable]
	public class SuperPowerBuildingFXInfo
	{
		public string id;
		public GameObject prefab;
		[AudioKeyHashProperty]
		public int audioEmitKey;
	}

	public class SuperPowerBuildingFxView : View
	{
		public List<SuperPowerBuildingFXInfo> superFx;
		public AudioInfoVO audioInfoStart;

		[Inject]
		public IAudioService audioService { get; set; }

		[Inject]
		public ICurrentMatchService currentMatchService { get; set; }

		[Inject]
		public SuperPowerActivateIndicatorSignal superPowerActivateIndicatorSignal { get; set; }

		[Inject]
		public SuperPowerDeactivateIndicatorSignal superPowerDeactivateIndicatorSignal { get; set; }

		[Inject]
		public SuperPowerWasCancelledSignal superPowerWasCancelledSignal { get; set; }

		private GameObject currentFx;
		private AudioHandle currentSound;
		private bool signalBound = false;

		void OnEnable()
		{
			StartCoroutine(BindSignal());
		}

		IEnumerator BindSignal()
		{
			// The flag prevents double binding; OnDisable resets it, so each enable binds once.
			if (signalBound) yield break;

			// Only the activate signal is polled before both listeners are added.
			while (superPowerActivateIndicatorSignal == null)
			{
				yield return null;
			}
			superPowerActivateIndicatorSignal.AddListener(OnSuperActivated);
			superPowerDeactivateIndicatorSignal.AddListener(OnSuperCancelled);

			signalBound = true;
		}

		void OnDisable()
		{
			if (signalBound)
			{
				superPowerActivateIndicatorSignal.RemoveListener(OnSuperActivated);
				superPowerDeactivateIndicatorSignal.RemoveListener(OnSuperCancelled);
				signalBound = false;
			}
		}

		void OnSuperActivated(string id)
		{
			// Fx that is not under a BuildingView, or whose building is not owned by the current
			// player, ignores the activation.
			BuildingView buildingView = this.gameObject.GetComponentInParent<BuildingView>();

			if (buildingView != null)
			{
				if (buildingView.associatedUnit.owner.id != currentMatchService.currentMatch.state.currentPlayerState.id)
				{
					return;
				}
			}
			else
			{
				return;
			}

			if (currentFx != null)
			{
				// Only one fx is kept; a new activation replaces the previous one.
				Destroy(currentFx);
			}

			foreach (SuperPowerBuildingFXInfo fxInfo in superFx)
			{
				// Matched by substring; when several entries match, each spawns, and only the last
				// one stays in currentFx.
				if (id.Contains(fxInfo.id))
				{
					currentFx = Instantiate(fxInfo.prefab);
					currentFx.transform.parent = MatchSceneRoot.instance.matchEffectsParent;
					currentFx.transform.position = buildingView.transform.position;

					ParticleSystem psc = currentFx.GetComponent<ParticleSystem>();
					psc.Play();
					// Resolves the audio info for this entry's key on each activation and keeps it
					// in audioInfoStart.
					currentSound = audioService.PlayFX(audioInfoStart = audioService.GetAudioInfo(fxInfo.audioEmitKey));
				}
			}
		}

		void OnSuperCancelled()
		{
			Destroy(currentFx);
			currentFx = null;

			audioService.StopFX(currentSound);
		}
	}
}

/*
 * Manages a unit's effects in three groups: generic, start and critical-damage. Each group keeps
 * parallel arrays of FxInfo, built once from the prefab's effect settings, and FxHandle slots that
 * are filled on demand. Init must run first: it builds the infos, subscribes to the
 * animation-event signals, indexes child locator transforms by name and pre-creates the start
 * handles. Animation events send sounds to the audio service and start or stop generic effects by
 * index, while UpdateDamagedEffects switches the critical effects by health. OnDestroy stops
 * everything and passes every handle slot back to the fx service.
 */
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	public class UnitEffectView : View
	{
		[Inject]
		public IAudioService audioService { get; set; }
		
		[Inject]
		public IFxService fxService { get; set; }

		/// <summary>
		/// Guards against double subscription, since AddUnitAnimationEvent runs from both Init and
		/// OnEnable. If OnEnable fires before Init, the signals are still null and nothing is added
		/// until Init.
		/// </summary>
		private bool unitAnimationEventAdded;
		private GameObject effectsContainer;
		private UnitAnimationEventSignals animationEventSignals;
		private UnitEffectSettingsVO effectSettings;
		
		private Dictionary<string, Transform> locators = new Dictionary<string, Transform>();
		private FxInfo[] genericFxInfos;
		private FxHandle[] genericFxHandles;
		private FxInfo[] startFxInfos;
		private FxHandle[] startFxHandles;
		private FxInfo[] criticalDamagedFxInfos;
		private FxHandle[] criticalDamagedFxHandles;

		public void Init(UnitAnimationEventSignals animationEventSignals, UnitPrefabSettings prefabSettings, GameObject effectsContainer, bool isEnemy)
		{
			this.effectsContainer = effectsContainer;
			this.animationEventSignals = animationEventSignals;
			this.effectSettings = prefabSettings.effectSettings;

			SetupFxInfos(isEnemy);
			
			AddUnitAnimationEvent();
			
			var effectLocators = gameObject.transform.FindChildrenBySearchPattern("*locator*");
			foreach (Transform t in effectLocators)
			{
				// Keys are transform names, so two children with the same name make Dictionary.Add
				// throw.
				locators.Add(t.name, t); 
			}

			SetupStartEffects();
		}

		void OnEnable()
		{
			AddUnitAnimationEvent();
		}

		void OnDisable()
		{
			RemoveUnitAnimationEvent();
		}

		void OnDestroy()
		{
			// Effects are stopped before their handles are handed to the fx service for
			// destruction.
			StopAllEffects();

			genericFxInfos = null;
			startFxInfos = null;
			criticalDamagedFxInfos = null;
			
			if (genericFxHandles != null) {
				foreach (FxHandle fxHandle in genericFxHandles) {
					fxService.DestroyFxHandle(fxHandle);
				}
				genericFxHandles = null;
			}

			if (startFxHandles != null) {
				foreach (FxHandle fxHandle in startFxHandles) {
					fxService.DestroyFxHandle(fxHandle);
				}
				startFxHandles = null;
			}

			if (criticalDamagedFxHandles != null) {
				foreach (FxHandle fxHandle in criticalDamagedFxHandles) {
					fxService.DestroyFxHandle(fxHandle);
				}
				criticalDamagedFxHandles = null;
			}

			base.OnDestroy();
		}

		public void AddUnitAnimationEvent()
		{
			if(animationEventSignals != null &&
			   !unitAnimationEventAdded)
			{
				animationEventSignals.onPlaySoundFX.AddListener(OnUnitAnimationEventPlaySoundFX);
				animationEventSignals.onStartGeneric.AddListener(OnUnitAnimationEventStartGeneric);
				animationEventSignals.onStopGeneric.AddListener(OnUnitAnimationEventStopGeneric);
				
				unitAnimationEventAdded = true;
			}
		}

		void RemoveUnitAnimationEvent()
		{
			if(animationEventSignals != null &&
			   unitAnimationEventAdded)
			{
				animationEventSignals.onPlaySoundFX.RemoveListener(OnUnitAnimationEventPlaySoundFX);
				animationEventSignals.onStartGeneric.RemoveListener(OnUnitAnimationEventStartGeneric);
				animationEventSignals.onStopGeneric.RemoveListener(OnUnitAnimationEventStopGeneric);
				
				unitAnimationEventAdded = false;
			}
		}

		private void OnUnitAnimationEventPlaySoundFX(string file)
		{
			audioService.PlayFX_Depricated(file, 1f, false);
		}

		private void OnUnitAnimationEventStartGeneric(int index, string locatorName)
		{
			PlayGenericEffect(index, locatorName);
		}

		private void OnUnitAnimationEventStopGeneric(int genericNr)
		{
			StopGenericEffect(genericNr);
		}
		
		private void SetupFxInfos(bool isEnemy)
		{
			// The three groups share effectsContainer as their transform and the same enemy flag.
			SetupFxInfos(effectSettings.genericEffects.ToArray(), effectsContainer.transform, isEnemy, out genericFxInfos, out genericFxHandles);
			SetupFxInfos(effectSettings.startEffects.ToArray(), effectsContainer.transform, isEnemy, out startFxInfos, out startFxHandles);
			SetupFxInfos(effectSettings.criticalDamagedEffects.ToArray(), effectsContainer.transform, isEnemy, out criticalDamagedFxInfos, out criticalDamagedFxHandles);
		}

		/// <summary>
		/// Both arrays get the VO count, but only the infos are filled; every handle slot starts
		/// null and is filled later by SetupStartEffects, PlayGenericEffect or PlayEffect.
		/// </summary>
		private void SetupFxInfos(FxInfoVO[] fxInfoVOs, Transform transform, bool isEnemy, out FxInfo[] fxInfos, out FxHandle[] fxHandles)
		{
			int numEffects = fxInfoVOs.Length;
			fxInfos = new FxInfo[numEffects];
			fxHandles = new FxHandle[numEffects];
			for (int i = 0; i < numEffects; ++i)
			{
				fxInfos[i] = fxService.CreateFxInfo(fxInfoVOs[i], transform, isEnemy);
			}
		}

		private void SetupStartEffects()
		{
			int numEffects = startFxInfos.Length;
			for (int i = 0; i < numEffects; ++i)
			{
				// Start handles are created once here, so PlayStartEffects only plays handles that
				// already exist.
				startFxHandles[i] = fxService.CreateFxHandle(startFxInfos[i], false);
			}
		}
		
		public void PlayStartEffects()
		{
			// Relies on startFxInfos and startFxHandles having the same length, which SetupFxInfos
			// guarantees.
			int numEffects = startFxInfos.Length;
			for (int i = 0; i < numEffects; ++i)
			{
				if(startFxHandles[i] != null && !startFxHandles[i].IsPlaying())
				{
					startFxHandles[i].Play();
				}
			}
		}
		
		public void StopStartEffects()
		{
			if(startFxHandles != null)
			{
				int numEffects = startFxHandles.Length;
				for (int i = 0; i < numEffects; ++i)
				{
					if(startFxHandles[i] != null && startFxHandles[i].IsPlaying())
					{
						startFxHandles[i].Stop();
					}				
				}
			}
		}

		public void PlayGenericEffect(int index, string locatorName)
		{
			// Example: with 3 generic effects, index 3 or -1 logs a warning and nothing plays.
			if (index < 0 || index >= genericFxInfos.Length)
			{
				Logger.Warn("StartGenericEffect: Index (" + index + ") is out of range, only have (" + genericFxInfos.Length + ") generic effects");
				return;
			}

			if (genericFxHandles[index] == null)
			{
				Transform parentTransform = null;
				// If the locator name is empty or unknown, parentTransform stays null and the
				// handle is created without a locator parent.
				if (!string.IsNullOrEmpty(locatorName))
				{
					locators.TryGetValue(locatorName, out parentTransform);
				}

				var fxHandle = fxService.CreateFxHandle(genericFxInfos[index], true, parentTransform);

				// Only looping effects with a root effect are kept in the slot for later replay
				// and stopping. One-shots are handed to AutoDestroyFxHandle and the slot stays
				// null, so the next event creates a fresh instance.
				if (fxHandle.rootEffect != null && fxHandle.IsLoop())
				{
					genericFxHandles[index] = fxHandle;
				}
				else
				{
					fxService.AutoDestroyFxHandle(fxHandle);
				}
			}
			else
			{
				if (genericFxHandles[index].IsPlaying())
				{
					return;
				}
				
				genericFxHandles[index].Play();
			}
		}
		
		private void StopGenericEffect(int genericNr)
		{
			// genericNr is expected to be a valid index into genericFxHandles; no range check is
			// done here.
			StopEffect(genericFxHandles[genericNr]);
		}
		
		public void UpdateDamagedEffects(float procentageHealth)
		{
			for (int i = 0; i < criticalDamagedFxInfos.Length; i++)
			{
				DamageFxInfoVO damageVO = (DamageFxInfoVO) criticalDamagedFxInfos[i].vo;
				// With a damage range, x is the upper and y the lower bound: for a range of (0.5,
				// 0.2), a health of 0.3 plays the effect and 0.6 stops it. Without a range, the
				// shared GameProperties threshold applies.
				bool playCriticalEffect = damageVO.useDamageRange ? 
					      procentageHealth <= damageVO.damageRange.x && procentageHealth >= damageVO.damageRange.y
					:     procentageHealth <= GameProperties.visualsCriticalDamageThreshold;

				if (playCriticalEffect)
				{
					// The returned handle is stored, so the effect is created only on the first
					// critical update and replayed on later ones.
					criticalDamagedFxHandles[i] = PlayEffect(criticalDamagedFxHandles[i], criticalDamagedFxInfos[i]);
				}
				else
				{
					StopEffect(criticalDamagedFxHandles[i]);
				}
			}
		}
		
		private FxHandle PlayEffect(FxHandle fxHandle, FxInfo fxInfo)
		{
			if (fxHandle == null)
			{
				fxHandle = fxService.CreateFxHandle(fxInfo);
			}
			else if (!fxHandle.IsPlaying())
			{
				fxHandle.Play();
			}
			return fxHandle;
		}
		
		private void StopEffect(FxHandle fxHandle)
		{
			if (fxHandle != null && fxHandle.IsPlaying())
			{
				fxHandle.Stop();
				// This only clears the local parameter; the caller's array slot keeps the handle,
				// which is what lets PlayEffect or PlayGenericEffect replay it.
				fxHandle = null;
			}
		}
		
		public void StopAllEffects()
		{
			// The null checks matter because OnDestroy calls this even when Init never ran.
			if(criticalDamagedFxInfos != null)
			{
				for (int i = 0; i < criticalDamagedFxInfos.Length; i++)
				{
					StopEffect(criticalDamagedFxHandles[i]);
				}
			}

			StopStartEffects();

			if(genericFxHandles != null)
			{
				for (int i = 0; i < genericFxHandles.Length; i++)
				{
					StopGenericEffect(i);
				}
			}
		}
	}
}

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa
{
    public class FxService : MonoBehaviour, IFxService
	{
		private Dictionary<string, GameObject> resourcesCache = new Dictionary<string, GameObject>();
		private List<string> currentlyPreloadingFx = new List<string>();

		[Inject]
		public IAudioService audioService { get; set; }
		
		[Inject]
		public IOperationExecutor operationExecutor { get; set; }
		
		public void ClearCache()
		{
			resourcesCache = new Dictionary<string, GameObject>();
		}

		public void PreloadFxPrefab(FxInfoVO fxInfoVo)
		{
			StartCoroutine(PreloadAsync(fxInfoVo));
		}

		private IEnumerator PreloadAsync(FxInfoVO fxInfoVo)
		{
			string effectPrefabPath = fxInfoVo.effectPath;
			if(!string.IsNullOrEmpty(fxInfoVo.altEffectPath))
			{
				effectPrefabPath = fxInfoVo.altEffectPath;
			}
			if (string.IsNullOrEmpty(effectPrefabPath))
			{
				yield break;
			}
			
			GameObject effectPrefab = null;
			
			if(!resourcesCache.TryGetValue(effectPrefabPath, out effectPrefab))
			{
				if (!currentlyPreloadingFx.Contains(effectPrefabPath))
				{
					currentlyPreloadingFx.Add(effectPrefabPath);
					ResourceRequest request = Resources.LoadAsync<GameObject>(effectPrefabPath);
					yield return request;
					if (request.asset != null)
					{
						if (!resourcesCache.ContainsKey(effectPrefabPath))
						{
							resourcesCache.Add(effectPrefabPath, request.asset as GameObject);
							currentlyPreloadingFx.Remove(effectPrefabPath);
						}
					}
				}
			}
		}

  		// FXInfo is a bundled collection of information about some FX, audio, and its related locator. 
		// This function gathers the info from the FxInfoVo 
		public FxInfo CreateFxInfo(FxInfoVO fxInfoVo, Transform fallbackLocator = null, bool useAltVersion = false)
		{
			string effectPrefabPath = fxInfoVo.effectPath;
			if(useAltVersion && !string.IsNullOrEmpty(fxInfoVo.altEffectPath))
			{
				effectPrefabPath = fxInfoVo.altEffectPath;
			}
			
			Transform locator = (fxInfoVo.locator != null ? fxInfoVo.locator : fallbackLocator); 
			int audioKey = fxInfoVo.audioKey;
			
			GameObject effectPrefab = null; 
			if(!string.IsNullOrEmpty(effectPrefabPath))
			{
				if(!resourcesCache.TryGetValue(effectPrefabPath, out effectPrefab))
				{
                    effectPrefab = Resources.Load<GameObject>(effectPrefabPath);
					if (effectPrefab != null)
						resourcesCache.Add(effectPrefabPath, effectPrefab);
				}
			}
			
			// AudioVO is similar to Prefab effect in that its looked up and cached from a collection. 
			AudioInfoVO audioInfo = AudioService.Instance.GetAudioInfo(audioKey);
			
			if(effectPrefab == null && audioInfo == null)
			{
				return null;
			}
			
			return new FxInfo(fxInfoVo, effectPrefab, locator, audioInfo); 
		}
		
		// This both stores the References and also generate your instantiated prefab in the scene. 
		public FxHandle CreateFxHandle(FxInfo fxInfo, bool autoPlay = false, Transform overrideLocator = null, Vector3 position = new Vector3())
		{
			GameObject gameObject = null; 
			ParticleSystem rootEffect = null;

			if(fxInfo.effectPrefab != null)
			{
				gameObject = Instantiate(fxInfo.effectPrefab) as GameObject;
				if (gameObject != null)
				{
					rootEffect = gameObject.GetComponent<ParticleSystem>(); 
				}
				if(rootEffect != null)
				{
					rootEffect.gameObject.SetActive(false); 
					rootEffect.transform.parent = (overrideLocator != null) ? overrideLocator : fxInfo.locator; 
					// scaling mode is simulated only at editor; at runtime it's hierarchy. https://docs.unity3d.com/ScriptReference/ParticleSystemScalingMode.html
					if(rootEffect.scalingMode == ParticleSystemScalingMode.Hierarchy)
					{
						rootEffect.transform.localScale = fxInfo.effectPrefab.transform.localScale;	
					}					
					
					rootEffect.transform.localPosition = position; 
					rootEffect.transform.localRotation = Quaternion.identity; 
				}
			}
			
			if(gameObject == null && fxInfo.audioInfo == null) return null; 
			
			FxHandle handle = new FxHandle(gameObject, rootEffect, fxInfo.audioInfo);
			
			if(autoPlay)
			{
				handle.Play(); 
			}

			#if !BOMMO_PROD
			handle.debug_name = fxInfo.vo.effectPath;
			#endif
			return handle; 
		}
		
		// Destroy all the effects and game object contained within the FxHandle and then null out all their references. 
		public void DestroyFxHandle(FxHandle fxHandle)
		{
			if (fxHandle == null) return;

			fxHandle.Stop();
			
			if(fxHandle.gameObject != null)
			{
				Destroy(fxHandle.gameObject); 
				fxHandle.gameObject = null; 
				fxHandle.rootEffect = null; 
				fxHandle.effects = null; 
			}
		}

		// Puts a DestroyFxHandle operation on the operation executor. If the handle is a loop it doesn't schedule the operation and returns false;
		// Returns false if teh handle is marked as loop; 
		public bool AutoDestroyFxHandle(FxHandle fxHandled)
		{
			return AutoDestroyFxHandle(fxHandled, fxHandled.Duration());
		}

		// Puts a DestroyFxHandle operation on the operation executor. If the handle is a loop it doesn't schedule the operation and returns false;
		// Returns false if teh handle is marked as loop; 
		public bool AutoDestroyFxHandle(FxHandle fxHandled, float afterTime)
		{
			if(fxHandled.IsLoop()) return false;
			
			operationExecutor.ExecuteWithDelay(DestroyForOperationExecutor(fxHandled), afterTime); 
			return true;
		}

		// This function is called by PutOperation Executor in the firt update after the FXhandle.duration seconds. 
		private IEnumerator DestroyForOperationExecutor(FxHandle fxHandled)
		{
			DestroyFxHandle(fxHandled);
			yield return null; 
    	}

		public UnitEffectView SetupFXOnUnit(GameObject unitBaseGO, GameObject unitGO, UnitView unitView, bool isEnemy = false)
		{
			GameObject effectsContainer;
			UnitAnimationEventSignals evts;
			UnitEffectView unitEffectView = SetupFXInternal(unitBaseGO, unitGO, isEnemy, out effectsContainer, out evts);
			
			if(unitView != null)
			{
            	unitView.effectsContainer = effectsContainer;
            	unitView.animationEventSignals = evts;
				unitView.unitEffectView = unitEffectView;
        	}
			return unitEffectView;
        }

		public UnitEffectView SetupFXOnBuilding(GameObject unitBaseGO, GameObject unitGO, BuildingView buildingView, bool isEnemy = false)
		{
			GameObject effectsContainer;
			UnitAnimationEventSignals evts;
			UnitEffectView unitEffectView = SetupFXInternal(unitBaseGO, unitGO, isEnemy, out effectsContainer, out evts);
			
			if(buildingView != null)
			{
            	buildingView.effectsContainer = effectsContainer;
				buildingView.unitEffectView = unitEffectView;
        	}
			return unitEffectView;
		}

		UnitEffectView SetupFXInternal(GameObject unitBaseGO, GameObject unitGO, bool isEnemy, out GameObject effectsContainer, out UnitAnimationEventSignals evts)
		{
			effectsContainer = new GameObject("effects");
            GameObjectUtil.AddChild(unitGO, effectsContainer);
            effectsContainer.transform.localScale = Vector3.one;
        
            evts = unitGO.GetComponent<UnitAnimationEventSignals>();
            if (evts == null)
            {
                evts = unitGO.AddComponent<UnitAnimationEventSignals>();
            }

            UnitEffectView eventSignals = (unitBaseGO != null) ? unitBaseGO.GetComponent<UnitEffectView>() : null;
			if (eventSignals == null)
			{
				eventSignals = unitGO.AddComponent<UnitEffectView>();
			}
			if (eventSignals != null)
			{
				UnitPrefabSettings unitPrefabSettings = unitGO.GetComponent<UnitPrefabSettings>();
				eventSignals.Init(evts, unitPrefabSettings, effectsContainer, isEnemy);
			}
			return eventSignals;
		}
	}
}

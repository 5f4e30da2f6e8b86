/*
 * Loads unit, component and loot prefabs from asset bundles on demand, caches them by visual id,
 * and builds configured unit instances from the cached units. Unit bundles are copied into
 * inactive templates parented under this object, while the component and loot caches hold the
 * bundle prefabs themselves. Each load coroutine marks its id in an in-progress set, so other
 * callers for that id wait for it instead of starting another load. A failed load caches a
 * placeholder named with a "_FailedToLoad" suffix. Whenever the bundle manifest becomes ready or
 * is reloaded, all caches are cleared and the empty unit prefab is loaded again.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace RalveZa {
    public class UnitPrefabService : MonoBehaviour, IUnitPrefabService {
		public const string UNIT_SHADER_NAME = "SuperSenso/Senso_Units";
		/// <summary>
		/// Set in PostConstruct, so it refers to the most recently constructed service.
		/// </summary>
		public static UnitPrefabService Instance;


        [Inject]
        public IBundleService bundleService { get; set; }

        [Inject]
		public IShaderLibraryService shaderLibService { get; set; }

        [Inject]
		public BundleServiceReadySignal bundleServiceReadySignal { get; set; }

		[Inject]
		public BundleManifestReloadedSignal bundleManifestReloadedSignal { get; set; }

		private GameObject unitEmptyPrefab;
		private Dictionary<string, GameObject> unitPrefabs;
		/// <summary>
		/// Ids with a unit bundle load pending; each id is removed once its template is stored.
		/// </summary>
		private HashSet<string> unitBundleLoadInprogress = new HashSet<string> ();

		public Dictionary<string, GameObject> componentPrefabs = new Dictionary<string, GameObject> ();
		private HashSet<string> componentBundleLoadInprogress = new HashSet<string> ();

		public Dictionary<string, GameObject> lootPrefabs = new Dictionary<string, GameObject> ();
		private HashSet<string> lootBundleLoadInprogress = new HashSet<string> ();

		private GameObject unitShieldIndicatorPrefab;
		private GameObject unitEvadeIndicatorPrefab;

		[PostConstruct]
		public void PostConstruct() {
			Instance = this;
			unitPrefabs = new Dictionary<string, GameObject> ();

			// Loads now if the bundle service is already ready, otherwise on its ready signal;
			// every manifest reload triggers a fresh load as well.
			if (bundleService.isReady) {
				OnBundleManifestLoaded ();
			} else {
				bundleServiceReadySignal.AddListener (OnBundleManifestLoaded);
			}
			bundleManifestReloadedSignal.AddListener (OnBundleManifestLoaded);
		}

		private void OnBundleManifestLoaded() {
			Logger.Debug ("UnitPrefabService.OnBundleManifestLoaded");

			// The empty template is destroyed here because ClearUnits skips it when destroying the
			// cached units.
			if (unitEmptyPrefab != null) {
				DestroyImmediate (unitEmptyPrefab);
			}
			ClearUnits ();

			LoadDefaultAssets ();
		}

        private void LoadDefaultAssets()
        {
			//Setup Empty prefab
			bundleService.LoadBundle<UnitPrefabBundle>("empty", false, (name, bundle) => {
				// The template is cached under the bundle prefab's own name and is the object
				// copied when a unit bundle fails to load.
				unitEmptyPrefab = Instantiate(bundle.prefab, Vector3.one * 9000, Quaternion.identity);

				unitEmptyPrefab.name = name;
				unitEmptyPrefab.SetActive(false);
				unitEmptyPrefab.transform.parent = gameObject.transform;
				unitEmptyPrefab.transform.localPosition = Vector3.zero;

				
				unitPrefabs.Add(bundle.prefab.name, unitEmptyPrefab);
			}, null);
        }

        public IEnumerator LoadUnitPrefabCoroutine(string unitVisualId) {
			// An id that is already cached returns at once. An id that another coroutine is
			// loading is polled every half second until its template appears.
			if (unitPrefabs.ContainsKey (unitVisualId)) {
				yield break;
			}
			if (unitBundleLoadInprogress.Contains (unitVisualId)) {
				while (!unitPrefabs.ContainsKey (unitVisualId)) {
					yield return new WaitForSeconds (0.5f);
                }

                yield break;
            }
            unitBundleLoadInprogress.Add(unitVisualId);

			GameObject unitGO = null;
            // Both callbacks set unitGO, so the wait below ends even when the bundle fails. The
            // fallback is a copy of the empty prefab (or a bare GameObject while that is not loaded),
            // named with a "_FailedToLoad" suffix.
            bundleService.LoadBundle<UnitPrefabBundle>(unitVisualId, false, (name, bundle) => {
				unitGO = Instantiate (bundle.prefab, Vector3.one * 9000, Quaternion.identity);
				unitGO.name = name;
			}, (name) => {
				// If the empty bundle has not finished or failed, there is nothing to copy, so a bare
				// GameObject stands in.
				unitGO = unitEmptyPrefab != null ? Instantiate (unitEmptyPrefab, Vector3.one * 9000, Quaternion.identity) : new GameObject ();
				unitGO.name = name + "_FailedToLoad";
			});

			// Polls once per frame, because the callbacks may run later; the template is finished
			// only after one of them sets unitGO.
			while(unitGO == null) {
				yield return null;
			}
			unitGO.SetActive (false);
			unitGO.transform.parent = this.gameObject.transform;
			unitGO.transform.localPosition = Vector3.zero;

			// Uses the indexer rather than Add, so an existing entry for this id is overwritten
			// instead of throwing.
			unitPrefabs [unitVisualId] = unitGO;
			unitBundleLoadInprogress.Remove (unitVisualId);
		}

		/// <summary>
		/// The id must already be loaded (see IsUnitPrefabLoaded or LoadUnitPrefabCoroutine),
		/// because the indexer throws KeyNotFoundException otherwise.
		/// </summary>
		public GameObject CreateUnitInstance(string unitVisualId, Transform parentTo){
			GameObject sourceObj = unitPrefabs [unitVisualId];

			var unit = Instantiate<GameObject>(sourceObj);
			unit.name = unitVisualId + " (Instance)";
			unit.transform.parent = parentTo;
			// Parenting first and then copying the template's local transform places the copy
			// under parentTo the same way the template sits under this service.
			unit.transform.localPosition = sourceObj.transform.localPosition;
			unit.transform.localRotation = sourceObj.transform.localRotation;
			unit.transform.localScale = sourceObj.transform.localScale;

			unit.SetActive (true);

			UnitPrefabSettings prefabSettings = unit.GetComponent<UnitPrefabSettings> ();
			// Visual setup runs on the copy only when it has settings that are not already marked
			// initialized.
			if (prefabSettings != null && !prefabSettings.isInitialized) {
				bool isSenso = unitVisualId.StartsWith("senso");
				SetupUnitVisuals (prefabSettings, isSenso);
			}

			return unit;
		}

		public bool IsUnitPrefabLoaded(string unitVisualId) {
			return unitPrefabs.ContainsKey (unitVisualId);
		}

		public void DestroyUnit(GameObject unit){
			DestroyImmediate (unit);
		}

		public void ClearUnits(){
			foreach(GameObject unitPrefab in unitPrefabs.Values){
				// The empty template is skipped here, but the dictionary is still cleared, so
				// after this call it stays alive but is no longer listed. OnBundleManifestLoaded
				// destroys it first and loads it again afterwards.
				if (unitPrefab == unitEmptyPrefab) continue;
				DestroyImmediate (unitPrefab);
			}
			unitPrefabs.Clear ();
			componentPrefabs.Clear ();
            lootPrefabs.Clear();
			// Clearing these fields makes the getters reload the indicators from Resources on next
			// use.
			unitShieldIndicatorPrefab = null;
			unitEvadeIndicatorPrefab = null;
		}
		private void SetupUnitVisuals(UnitPrefabSettings settings, bool isSenso){
			MaterialUtil.MakeMaterialsUniqueInObject (settings.gameObject);

			var materialSettings = settings.gameObject.GetComponent<BundledPrefabMaterialSettings> ();
			materialSettings.ApplyMaterialSettings(shaderLibService);

			foreach (var part in settings.visualSettings.visualParts) {
				// Each part records its renderer's shared material and gets an Animator plus a
				// TurboAnimatorWrapper with "active" and "inactive" still states.
				part.material = part.transform.transform.GetComponent<Renderer>().sharedMaterial;

				part.transform.gameObject.AddComponent<Animator>();
				part.animator = part.transform.gameObject.AddComponent<TurboAnimatorWrapper>();
				part.animator.AddStillState("active");
				part.animator.AddStillState("inactive");
			}
			// A missing GFX_SIMPLE pref counts as 0, so shadows show unless a nonzero value was
			// saved; this way new units follow the saved simple-graphics choice.
			int gfx_simple = 0;
			if (PlayerPrefs.HasKey(PlayerPrefsInt.GFX_SIMPLE.key)) {
				gfx_simple = PlayerPrefs.GetInt(PlayerPrefsInt.GFX_SIMPLE.key);
			}
			foreach(var shadowMeshRenderer in settings.visualSettings.shadowMeshRenderers){
				shadowMeshRenderer.gameObject.SetActive(gfx_simple == 0);
			}

			//Set all materials used in the unit to the unit
			settings.visualSettings.sharedMaterials = settings.visualSettings.visualParts.Select(p => p.material).Distinct().ToArray();
			
			// Set last, after sharedMaterials has been built from the part materials gathered in
			// the loop, so a unit is marked initialized only once it is fully set up.
			settings.isInitialized = true;
		}

		public override string ToString () {
			StringBuilder sb = new StringBuilder ();
			// Example: cached ids "a" and "b" produce "Loaded Unit Bundles (2): \n - a\n - b\n".
			sb.AppendFormat ("Loaded Unit Bundles ({0}): \n - {1}\n", unitPrefabs.Count, string.Join("\n - ", unitPrefabs.Keys.ToArray()));
			return sb.ToString ();
		}

        public IEnumerator PreLoadComponent(string visualId)
        {
            if (!string.IsNullOrEmpty(visualId))
            {
                // A load already pending for this id is awaited first, so the lookup below
                // normally finds it and no second load starts.
                if (componentBundleLoadInprogress.Contains(visualId))
                {
                    while (!componentPrefabs.ContainsKey(visualId))
                    {
                        yield return new WaitForSeconds(0.5f);
                    }
                }
                GameObject prefab;
                if (!componentPrefabs.TryGetValue(visualId, out prefab))
                {
                    componentBundleLoadInprogress.Add(visualId);

					GameObject componentGO = null;
                    bundleService.LoadBundle<GameObjectPrefabBundle>(visualId, false, (name, bundle) => {
						// The bundle prefab itself is cached, not a copy; AddVisalComponent
						// instantiates from it.
						componentGO = bundle.prefab;
					}, (name) => {
						// A failed load caches an empty placeholder, so later calls for this id
						// return it without retrying until ClearUnits runs.
						componentGO = new GameObject();
						componentGO.name = name + "_FailedToLoad";
					});

					while(componentGO == null) {
						yield return null;
					}

					componentBundleLoadInprogress.Remove(visualId);

                    componentPrefabs.Add(visualId, componentGO);
                }
            }
        }

        public IEnumerator AddVisalComponent(GameObject unitGO, UnitView unitView, ComponentModel component)
        {
            if (!string.IsNullOrEmpty(component.visualId))
            {
                GameObject prefab;
                //Try to get prefab from catched dictionary
                //If its not there, try to load the prefab
                if (!componentPrefabs.TryGetValue(component.visualId, out prefab))
                {
                    yield return PreLoadComponent(component.visualId);

                    //Try again after loading prefab
                    if (!componentPrefabs.TryGetValue(component.visualId, out prefab))
                    {
                        Logger.Error("Failed setting up visual component (" + component.visualId + ") for unit: " + unitGO.name);
                        yield break;
                    }
                }

                //Prefab should be found, instantiate it in world space
                var componentGO = GameObject.Instantiate(prefab);
                componentGO.SetActive(true);
                componentGO.transform.parent = unitGO.transform;
                componentGO.transform.localPosition = Vector3.zero;
                // Position is zeroed relative to the unit, but rotation is set in world space, so
                // the component keeps identity rotation whatever way the unit faces.
                componentGO.transform.rotation = Quaternion.identity;


                //Setup the visual
                var componentVisual = componentGO.GetComponent<ComponentVisual>();
                unitView.AddComponentVisual(componentVisual, true);
            }
        }

		/// <summary>
		/// Returns null until PreLoadComponent has stored this id; it never starts a load itself.
		/// </summary>
		public GameObject GetComponentPrefab(string visualId){
			GameObject prefab;
			if (componentPrefabs.TryGetValue (visualId, out prefab)) {
				return prefab;
			}
			return null;

		}

		/// <summary>
		/// Follows the same steps as PreLoadComponent, using the loot cache and the loot
		/// in-progress set.
		/// </summary>
		public IEnumerator PreLoadLoot(string visualId)
		{
			if (!string.IsNullOrEmpty(visualId))
			{
				if (lootBundleLoadInprogress.Contains(visualId))
				{
					while (!lootPrefabs.ContainsKey(visualId))
					{
						yield return new WaitForSeconds(0.5f);
					}
				}
				GameObject prefab;
				if (!lootPrefabs.TryGetValue(visualId, out prefab))
				{
					lootBundleLoadInprogress.Add(visualId);

					GameObject lootGO = null;
					bundleService.LoadBundle<GameObjectPrefabBundle>(visualId, false, (name, bundle) => {
						lootGO = bundle.prefab;
					}, (name) => {
						lootGO = new GameObject();
						lootGO.name = name + "_FailedToLoad";
					});

					while(lootGO == null) {
						yield return null;
					}

					lootBundleLoadInprogress.Remove(visualId);

					lootPrefabs.Add(visualId, lootGO);
				}
			}
		}

		/// <summary>
		/// Returns null until PreLoadLoot has cached this id.
		/// </summary>
		public GameObject GetLootPrefab(string visualId)
		{
			GameObject prefab;
			if (lootPrefabs.TryGetValue(visualId, out prefab))
			{
				return prefab;
			}
			return null;

		}

		public GameObject GetUnitShieldIndicatorPrefab(){
			// Loaded lazily from Resources and kept until ClearUnits resets the field.
			if (unitShieldIndicatorPrefab == null) {
				unitShieldIndicatorPrefab = Resources.Load<GameObject> ("Prefabs/UI/UnitShieldIndicator");
			}
			return unitShieldIndicatorPrefab;
		}
		public GameObject GetUnitEvadeIndicatorPrefab(){
			if (unitEvadeIndicatorPrefab == null) {
				unitEvadeIndicatorPrefab = Resources.Load<GameObject> ("Prefabs/UI/UnitEvadeIndicator");
			}
			return unitEvadeIndicatorPrefab;
		}
	}
}

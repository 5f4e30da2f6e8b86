/*
 * Keeps the registry of UI views and builds their instances. UIPrefabDataBase, a component inside
 * a bundled prefab, copies its authored view list into a static name-keyed dictionary when
 * enabled, and ViewIdToViewName turns a ViewId into that dictionary's key. UIPrefabService loads
 * that prefab through the bundle service, instantiates view prefabs on demand and caches one
 * instance per view name in uiGOs. Whenever the bundle service reports ready or its manifest
 * reloads, the service drops its database reference and destroys every cached instance, so
 * LoadDefaultDatabase must run again before views can be created.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using strange.extensions.promise.impl;

namespace RalveZa
{
	public class UIPrefabDataBase : MonoBehaviour
	{
		public const string ASSET_PREFAB_PATH = "Assets/Prefabs/UIExported/";
        /// <summary>
        /// Shared by every UIPrefabDataBase instance and by UIPrefabService.AddRootView and
        /// AddMainView. Destroying any one database instance clears all entries, the root and main
        /// views included.
        /// </summary>
        public static Dictionary<string, UIViewControllerMetaData> viewMappingsDictionary = new Dictionary<string, UIViewControllerMetaData>(64);
		/// <summary>
		/// Authored list that RegisterViewMappings copies into the static dictionary;
		/// PersistentViews also filters it directly.
		/// </summary>
		public List<UIViewControllerMetaData> viewMappings = new List<UIViewControllerMetaData>();
		/// <summary>
		/// Prefabs that LoadUIPrefabIntoMarker looks up by GameObject name before it falls back to
		/// Resources.
		/// </summary>
		public List<GameObject> tutorialMappings = new List<GameObject>();

		public UIViewControllerMetaData meta = new UIViewControllerMetaData();

		private void OnEnable(){
            RegisterViewMappings();
        }

		private void OnDestroy() {
           viewMappingsDictionary.Clear();
        }

		/// <summary>
		/// Entries are copied in list order, and a repeated name overwrites the earlier entry, so
		/// the last one in the list wins. Re-enabling the component copies them all again over the
		/// existing ones.
		/// </summary>
		public void RegisterViewMappings(){
			if( viewMappings == null || viewMappings.Count == 0 ){
				Logger.Error("ViewMappings invalid - either no mapping list is set up or this is being called before ViewMappings are added");
				return;
			}

			for( int i = 0; i < viewMappings.Count; i++ ){
				Logger.Log("RegisterViewMappings: " + viewMappings[i].name, GameLoggerLevel.UI);
                try
                {
                    if (viewMappingsDictionary.ContainsKey(viewMappings[i].name))
                    {
                        viewMappingsDictionary[viewMappings[i].name] = viewMappings[i];
                    }
                    else
                    {
                        viewMappingsDictionary.Add(viewMappings[i].name, viewMappings[i]);
                    }
                }
                catch(Exception e)
                {
                    // Any failure, such as a null name, which Dictionary rejects with
                    // ArgumentNullException, is rethrown carrying the view name, with the original
                    // exception as its inner one.
                    throw new Exception("Error Registering ViewMappings for View name: " + viewMappings[i].name, e);
                }
			}
		}

		/// <summary>
		/// Maps each ViewId to the string key used in the dictionary. The string, not the enum
		/// name, must match the authored entry's name; for example, ViewId.HEADQUARTERS maps to
		/// "home".
		/// </summary>
		public static string ViewIdToViewName( ViewId viewId ){
			String viewName = null;

			switch( viewId ){
				case ViewId.ROOT:
					viewName = "root";
				break;
				case ViewId.LOADING:
					viewName = "match_load";
				break;
				case ViewId.RESULTS:
					viewName = "match_results";
				break;
				case ViewId.MAINVIEW:
					viewName = "mainview";
				break;
				case ViewId.BATTLESMENU:
					viewName = "battles_menu";
				break;
				case ViewId.CEOGARAGE:
					viewName = "senso_upgrades";
				break;
				case ViewId.MATCHHUD:
					viewName = "match_hud";
				break;
				case ViewId.HEADQUARTERS:
					viewName = "home";
				break;
				case ViewId.CONTAINER_TOP:
					viewName = "container_top";
				break;
				case ViewId.CONTAINER_CONTENT:
					viewName = "container_content";
				break;
				case ViewId.SHOP:
					viewName = "shop";
				break;
                case ViewId.BATTLE_CREATION:
                    viewName = "battles_creation";
                break;
                case ViewId.LEVEL_UP:
                    viewName = "level_up";
                break;
                case ViewId.FTUE:
                    viewName = "ftue";
                break;
                case ViewId.FTUE_INTRO:
                    viewName = "ftue_intro";
                break;
                case ViewId.FTUE_GARAGE:
                    viewName = "ftue_garage";
                break;
                case ViewId.ACHIEVEMENTS:
                    viewName = "achievements";
                break;
                case ViewId.UNIT_INVENTORY:
                    viewName = "unit_upgrades";
                break;
                case ViewId.UNIT_CUSTOMIZATION:
                    viewName = "unit_customization";
                break;
                case ViewId.GAME_SETTINGS:
                    viewName = "game_settings";
                break;
                case ViewId.INFO_BAR:
                    viewName = "info_bar";
                    break;
                case ViewId.REWARDS:
                    viewName = "generic_rewards";
                break;
                case ViewId.DAILY_QUEST:
                    viewName = "dailyquest";
                break;
                case ViewId.LEADERBOARD:
                    viewName = "leaderboards";
                break;
                case ViewId.MESSAGES:
                    viewName = "messages";
                break;
                case ViewId.CREATE_USER_NAME:
                    viewName = "create_username";
                break;
                case ViewId.DAILY_LOGIN_REWARDS:
                    viewName = "dailyloginrewards";
                break;
                case ViewId.MESSAGE_PORTAL:
                    viewName = "message_portal";
                break;
                case ViewId.MATCH_UNLOAD:
                    viewName = "match_unload";
                break;
                case ViewId.CONTEXTUAL_DIALOG:
                    viewName = "contextual_dialog";
                break;
                case ViewId.BATTLE_TYPE:
                    viewName = "battle_type";
                break;
                case ViewId.CAMPAIGN_WORLD_MAP:
                    viewName = "campaign_world_map";
                break;
                case ViewId.CAMPAIGN_SECTOR_MAP:
                    viewName = "campaign_sector_map";
                break;
                case ViewId.GACHA_OPEN:
                    viewName = "gacha_open";
                break;
                case ViewId.SUPER_POWERS_SETUP:
                    viewName = "super_powers_setup";
                break;
                case ViewId.SUPER_POWERS_SHOP:
                    viewName = "super_powers_shop";
                break;
                case ViewId.MATCHMAKER:
                    viewName = "matchmaker";
                break;
                case ViewId.MATCH_LOADOUT:
                    viewName = "match_loadout";
                break;
                case ViewId.MATCH_START:
                    viewName = "match_start";
                break;
                case ViewId.CUSTOMIZE:
                    viewName = "customize";
                break;
                case ViewId.DECK_COLLECTION_MANAGEMENT:
                    viewName = "deckcollection_management";
                break;
                case ViewId.GACHA_CARD_REVEAL:
                    viewName = "gacha_card_reveal";
                break;
                case ViewId.REWARD_RECEIVE:
                    viewName = "reward_receive";
                    break;
                case ViewId.CONFIRM_DIALOG:
                    viewName = "confirm_dialog";
                    break;
                case ViewId.PROGRESSION:
                    viewName = "progression";
                    break;
                case ViewId.PRACTICE_BATTLE:
                    viewName = "practice_battle";
                    break;
                case ViewId.PUZZLE_BATTLE:
                    viewName = "puzzle_battle";
                    break;
				// An id with no case logs an error and returns null.
				default:
					Logger.Error("Unable to convert ViewId to View:" + viewId.ToString());
				break;
			}

			return viewName;
		}

		public static UIViewControllerMetaData ViewByViewId( ViewId viewId ){
			return ViewByName(ViewIdToViewName( viewId ));
		}

		/// <summary>
		/// A name that has not been registered logs an error and returns null, so callers must
		/// check the result.
		/// </summary>
		public static UIViewControllerMetaData ViewByName( string viewName ){
			if( !viewMappingsDictionary.ContainsKey(viewName) ){
				Logger.Error("Invalid view name while trying to get a view: " + viewName);
				return null;
			}
			return viewMappingsDictionary[viewName];
		}
	}

	public class UIPrefabService : MonoBehaviour, IUIPrefabService
	{
		/// <summary>
		/// Set by LoadDefaultDatabase and cleared by OnBundleManifestLoaded; most methods below log
		/// and return early while it is null.
		/// </summary>
		public UIPrefabDataBase uiPrefabDb;

		const string uiPrefabResourceBasePath = "Prefabs/UI/";

		[Inject]
		public IBundleService bundleService { get; set; }

		[Inject]
		public ITriggerIDService triggerIdService{ get; set;}

		[Inject]
		public BundleServiceReadySignal bundleServiceReadySignal { get; set; }

		[Inject]
		public BundleManifestReloadedSignal bundleManifestReloadedSignal { get; set; }

		/// <summary>
		/// Cache of created view instances keyed by view name. It is created in PostConstruct, so
		/// no method that reads it works before injection completes.
		/// </summary>
		[SerializeField]
		private Dictionary<String, GameObject> uiGOs;

		/// <summary>
		/// If the bundle service is already ready, the reset runs now; otherwise it waits for the
		/// ready signal. The reload listener is added in both cases, so every later manifest reload
		/// resets the views again.
		/// </summary>
		[PostConstruct]
		public void PostConstruct()
		{
			this.uiGOs = new Dictionary<String, GameObject>();

			if(bundleService.isReady)
			{
				OnBundleManifestLoaded();
			}
			else
			{
				bundleServiceReadySignal.AddListener(OnBundleManifestLoaded);
			}

			bundleManifestReloadedSignal.AddListener(OnBundleManifestLoaded);
		}

		/// <summary>
		/// Drops the database reference and destroys all cached views, which were built from the
		/// database's prefabs. LoadDefaultDatabase must run again to restore the database.
		/// </summary>
		void OnBundleManifestLoaded()
		{
			if (uiPrefabDb != null)
			{
				uiPrefabDb = null;
			}

			ClearUIViews();
		}

		/// <summary>
		/// Loads the ui_prefab_database bundle and instantiates its prefab at Vector3.one under
		/// this service's object. It then resolves the promise with that instance's
		/// UIPrefabDataBase component. If the instance is active, the component's OnEnable fills
		/// the static view dictionary.
		/// </summary>
		public Promise<UIPrefabDataBase> LoadDefaultDatabase()
		{
			var p = new Promise<UIPrefabDataBase>();

			bundleService.LoadBundle<UIPrefabBundle>("ui_prefab_database", false, (name, bundle) =>
			{
				var p1 = Instantiate(bundle.prefab, Vector3.one, Quaternion.identity) as GameObject;
				p1.transform.parent = gameObject.transform;

				uiPrefabDb = p1.GetComponent<UIPrefabDataBase>();
				p.Dispatch ( uiPrefabDb );
			}, null);

			return p;
		}

		/// <summary>
		/// Polls every 0.2 seconds until a database has been assigned, so a coroutine waiting on it
		/// resumes only after LoadDefaultDatabase has set one.
		/// </summary>
		public System.Collections.IEnumerator LoadUIPrefabCoroutine( string viewId ){

			while( uiPrefabDb == null ){
				yield return new WaitForSeconds( 0.2f );
			}

			if( uiPrefabDb == null ){
				Logger.Error("uiPrefabDb is null - make sure bundles/ui_prefabs/ui_prefab_database exist!");
				yield break;
			}
			yield return null;
		}

		/// <summary>
		/// A view name already in the cache returns the existing instance, even when parentTo
		/// differs from the parent it was created under. Otherwise the prefab from the registered
		/// metadata is added as a child of parentTo, renamed to the view name, activated and
		/// cached.
		/// </summary>
		public GameObject CreateUIInstance( String viewId, Transform parentTo )
		{
			if( uiPrefabDb == null ){
				Logger.Error("uiPrefabDb is null - make sure bundles/ui_prefabs/ui_prefab_database exist!");
				return null;
			}

			if( this.uiGOs.ContainsKey( viewId ) )
			{
				return this.uiGOs[viewId];
			}

			var meta = UIPrefabDataBase.ViewByName( viewId );
			if( meta == null || meta.viewPrefab == null ){
				Logger.Error("viewPrefab is null for viewId: " + viewId);
				return null;
			}
			var uiGO = NGUITools.AddChild(parentTo.gameObject, meta.viewPrefab.gameObject);

			uiGO.name 		= viewId;
			uiGO.SetActive( true );
			this.uiGOs[viewId]	= uiGO;
			return uiGO;
		}

		public T CreateUIInstanceComponent<T>( string viewId, Transform parentTo ) where T : Component
		{
			var uiGO 		= this.CreateUIInstance( viewId, parentTo );
			return uiGO.GetComponent<T>();
		}

		public T GetViewById<T>( ViewId viewId ) where T : Component {
			var name = UIPrefabDataBase.ViewIdToViewName( viewId );
			return this.GetViewByName<T>( name );
		}

		/// <summary>
		/// Reads the component from the metadata's view field, the object registered for that name,
		/// such as the root passed to AddRootView, not from an instance made by CreateUIInstance.
		/// Returns null when the name or its view is missing.
		/// </summary>
		public T GetViewByName<T>( string viewName ) where T : Component {
			T view = null;
			UIViewControllerMetaData meta = UIPrefabDataBase.ViewByName( viewName );
            if (meta != null && meta.view != null) {
				view = meta.view.GetComponent<T>();
			}
			return view;
		}

		public bool IsUIGameObjectLoaded( String viewId )
		{
			return this.uiGOs.ContainsKey( viewId );
		}

		public void DestroyUIView(GameObject ui)
		{
			// The object is removed from the cache before it is destroyed, so the view can be created
			// again afterwards.
			foreach( var key in this.uiGOs.Where( kv => kv.Value == ui ).Select( kv => kv.Key ).ToList() ){
				this.uiGOs.Remove( key );
			}
			GameObject.DestroyImmediate( ui );
		}

		public void ClearUIViews()
		{
			// Destroying the objects leaves the dictionary unchanged, so enumerating its values
			// works until Clear runs afterward.
			Dictionary<String, GameObject>.ValueCollection uiGameObjects = this.uiGOs.Values;
			foreach( GameObject go in uiGameObjects ){
				GameObject.DestroyImmediate( go );
			}
			this.uiGOs.Clear();
		}

		/// <summary>
		/// Registers the root component under the ViewId.ROOT name only once; a later call returns
		/// the first entry and ignores the new component.
		/// </summary>
		public UIViewControllerMetaData AddRootView( Component root ){
			string viewName = UIPrefabDataBase.ViewIdToViewName(ViewId.ROOT);

			UIViewControllerMetaData viewMetaData = null;
			if(UIPrefabDataBase.viewMappingsDictionary.TryGetValue(viewName, out viewMetaData))
			{
				Logger.Log("ViewMappings already existed!: " + viewName, GameLoggerLevel.UI);
				return viewMetaData;
			}

		 	viewMetaData = new UIViewControllerMetaData();
			viewMetaData.name = viewName;
			viewMetaData.route = "app://root";
			viewMetaData.view = root;

			UIPrefabDataBase.viewMappingsDictionary.Add(viewName, viewMetaData);

			Logger.Log("RegisterViewMappings: " + viewName, GameLoggerLevel.UI);

			return viewMetaData;
		}

		/// <summary>
		/// Works like AddRootView for the ViewId.MAINVIEW name: an existing entry is returned as is
		/// and the new component is ignored.
		/// </summary>
		public UIViewControllerMetaData AddMainView( Component mainView )
		{
			string viewName = UIPrefabDataBase.ViewIdToViewName(ViewId.MAINVIEW);

			if(UIPrefabDataBase.viewMappingsDictionary.ContainsKey(viewName))
			{
				return UIPrefabDataBase.viewMappingsDictionary[viewName];
			}

			UIViewControllerMetaData vcMetaData 	= new UIViewControllerMetaData();
			vcMetaData.name 			= viewName;
			vcMetaData.route 			= "app://mainview";
			vcMetaData.view 			= mainView;

			UIPrefabDataBase.viewMappingsDictionary.Add(vcMetaData.name, vcMetaData);

			Logger.Log("RegisterViewMappings: " + vcMetaData.name, GameLoggerLevel.UI);

			return vcMetaData;
		}

		/// <summary>
		/// Returns the authored entries marked persistent in list order, or an empty list when the
		/// database is not loaded.
		/// </summary>
		public List<UIViewControllerMetaData> PersistentViews(){
			if( uiPrefabDb == null ){
				Logger.Error("uiPrefabDb is null - make sure bundles/ui_prefabs/ui_prefab_database exist!");
				return new List<UIViewControllerMetaData>();
			}


			return uiPrefabDb.viewMappings.Where( (UIViewControllerMetaData meta)=>{
					bool isTrue = true;
					return (meta.isPersistent == isTrue); } ).ToList();
		}

		/// <summary>
		/// With "shop" and "home" cached, this gives "Loaded UI Bundles (2): " followed by lines "
		/// - shop" and " - home".
		/// </summary>
		public override string ToString() {
			var sb = new StringBuilder();
			sb.AppendFormat("Loaded UI Bundles ({0}): \n - {1}\n", uiGOs.Count, string.Join("\n - ", uiGOs.Keys.ToArray()));
			return sb.ToString();
		}

		/// <summary>
		/// Looks for the prefab by name in the database's tutorialMappings first, and otherwise
		/// loads Prefabs/UI/ plus localPath from Resources. The promise is already resolved when
		/// returned, with null on any failure.
		/// </summary>
		public Promise<GameObject> LoadUIPrefabIntoMarker( string localPath, string markerId, bool clearMarker ){
			var p = new Promise<GameObject>();
			
			if( uiPrefabDb == null ){
				Logger.Error("uiPrefabDb is null - make sure bundles/ui_prefabs/ui_prefab_database exist!");
				p.Dispatch(null);
				return p;
			}
			GameObject loadPrefab = uiPrefabDb.tutorialMappings.Where( (GameObject go)=>go.name == localPath ).FirstOrDefault();
			if( loadPrefab != null ){
				LoadUIPrefabIntoMarkerWithPrefab(p, loadPrefab, localPath, markerId, clearMarker);
			}else{
				loadPrefab = Resources.Load<GameObject>(uiPrefabResourceBasePath + localPath);
				LoadUIPrefabIntoMarkerWithPrefab(p, loadPrefab, localPath, markerId, clearMarker);		
			}
			

			return p;
		}

		/// <summary>
		/// Same lookup as LoadUIPrefabIntoMarker, but the marker object is given directly instead
		/// of being found by ID.
		/// </summary>
		public Promise<GameObject> LoadUIPrefabIntoMarkerWithGameObject( string localPath, GameObject marker, bool clearMarker)
		{
			var p = new Promise<GameObject>();
			if( uiPrefabDb == null ){
				Logger.Error("uiPrefabDb is null - make sure bundles/ui_prefabs/ui_prefab_database exist!");
				p.Dispatch(null);
				return p;
			}

			GameObject loadPrefab = uiPrefabDb.tutorialMappings.Where( (GameObject go)=>go.name == localPath ).FirstOrDefault();
			if( loadPrefab != null ){
				LoadUIPrefabIntoMarkerWithPrefab(p, loadPrefab, localPath, marker, clearMarker);
			}else{
				loadPrefab = Resources.Load<GameObject>(uiPrefabResourceBasePath + localPath);
				LoadUIPrefabIntoMarkerWithPrefab(p, loadPrefab, localPath, marker, clearMarker);		
			}
			

			return p;
		}


		void LoadUIPrefabIntoMarkerWithPrefab(Promise<GameObject> promise, GameObject prefab, string localPath, string markerId, bool clearMarker ){
			// Finds the marker by trigger ID; if none exists, the promise resolves with null and
			// no prefab is added.
			var marker = triggerIdService.GetWidgetByID(markerId);
			if( marker == null ){
				Logger.Error(string.Format("Could not find marker with ID '{0}'", markerId));
				promise.Dispatch(null);
				return;
			}
			LoadUIPrefabIntoMarkerWithPrefab(promise, prefab, localPath, marker, clearMarker);
		}
		/// <summary>
		/// Checks the prefab before the marker, so a missing prefab is the error reported when both
		/// are missing. With clearMarker, the marker's existing children are destroyed before the
		/// prefab is added as a new child.
		/// </summary>
		Promise<GameObject> LoadUIPrefabIntoMarkerWithPrefab(Promise<GameObject> promise, GameObject prefab, string localPath, GameObject marker, bool clearMarker){
			if(promise == null ){
				promise = new Promise<GameObject>();
			}
			if( prefab == null ){
				Logger.Error(string.Format("Could not find prefab '{0}{1}'", uiPrefabResourceBasePath, localPath));
				promise.Dispatch(null);
				return promise;
			}

			if( marker == null ){
				Logger.Error(string.Format("Could not find marker", new object[0]));
				promise.Dispatch(null);
				return promise;
			}

			if( clearMarker ){
				GameObjectUtil.DestroyAllChildren(marker.transform);	
			}

			NGUITools.AddChild(marker, prefab);
			// The promise resolves with the prefab argument.
			promise.Dispatch(prefab);
			return promise;
		}
	}
}

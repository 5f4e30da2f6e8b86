/*
 * Keeps a stack of UI views, each described by a metadata record, and handles pushes, pops and
 * modal swaps among them. A push runs as a coroutine. BeforePush builds or loads the view under
 * the right parent, then PushViewCoroutine switches the background scenes, records the entry,
 * presents it and dispatches the returned promise. The list holds the stack order, with the root
 * at index 0, and the dictionary keys entries by name; RemoveMetaData keeps the two in step.
 * InitWithRootView must run first, because it subscribes to the info bar signals and seeds the
 * root entry that pops refuse to remove.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using strange.extensions.promise.impl;

namespace RalveZa
{
	public class UINavigationController : MonoBehaviour
	{
        /// <summary>
        /// When true, popped views that were cloned from a viewPrefab are destroyed and their
        /// references cleared, so the next push rebuilds them through BeforePush instead of
        /// reactivating the old object. For presentable views this happens only when disable is
        /// set.
        /// </summary>
        public static bool NUKE_UI = false;

		//cache the last ui prefab's meta data so there is always some references available
		public List<UIViewControllerMetaData> controllerMetaList = new List<UIViewControllerMetaData>();
		//dictionary is stored as dictionary for performance reasons
		public Dictionary<string, UIViewControllerMetaData> controllerMetaDictionary = new Dictionary<string, UIViewControllerMetaData>();
		/// <summary>
		/// Holds the root entry set by InitWithRootView; PopView compares the top against this
		/// reference so the root is never popped.
		/// </summary>
		public UIViewControllerMetaData meta = new UIViewControllerMetaData();

		[Inject] public IInputService inputService								{ get; set; }
    	[Inject] public IUIPrefabService uiPrefabService						{ get; set; }
		[Inject] public IOperationExecutor executor								{ get; set; }
		[Inject] public UINavigationPresentableStateChangeSignal presentableStateChangeSignal	{ get; set; }
    	[Inject] public IAnalyticsService analyticsService						{ get; set; }

        [Inject] public SetInfoBarVisibilitySignal setInfoBarVisibilitySignal	{ get; set; }
        [Inject] public SetInfoBarButtonEnabledStatesSignal setInfoBarButtonEnabledStatesSignal	{ get; set; }
        [Inject] public BackButtonFunctionChangedSignal backButtonFunctionChangedSignal	{ get; set; }

		[Inject] public GarageToggleSceneVisibilitySignal toggleGarageSceneVisibilitySignal	{ get; set; }

		[Inject] public UINavigationViewPushedSignal navigationViewPushedSignal	{ get; set; }

        [Inject] public UITransitionSignal transitionSignal { get; set; }

        /// <summary>
        /// These record the last values seen on the info bar signals. The controller both sends
        /// those signals from UpdateInfoBarForView and listens to them, so values sent by any other
        /// dispatcher are recorded too.
        /// </summary>
        public InfoBarVisibilityFlags infoBarVisibilityFlags { get; private set; }
        public InfoBarButtonFlags infoBarButtonsActiveFlags { get; private set; }

		/// <summary>
		/// PushViewCoroutine matches the pushed view's name against the garage, home, gacha, shop
		/// and progression arrays to switch each background scene on or off.
		/// </summary>
		public ViewId[] viewsWithPVPBackground;
		public ViewId[] viewsWithGarageBackground;
		public ViewId[] viewsWithCampaignMapBackground;
		public ViewId[] viewsWithHomeSceneBackground;
		public ViewId[] viewsWithShopSceneBackground;
		public ViewId[] viewsWithProgressionSceneBackground;
		public ViewId[] viewsWithGachaSceneBackground;

		public Transform uiContainer;

		/// <summary>
		/// The root is registered in both the list and the dictionary, which makes it index 0 of
		/// the stack.
		/// </summary>
		public void InitWithRootView( Component root )
		{
            setInfoBarVisibilitySignal.AddListener( InfoBarVisibilityChanged );
            setInfoBarButtonEnabledStatesSignal.AddListener( InfoBarButtonsEnabledStateChanged );

            meta = this.uiPrefabService.AddRootView( root );
			this.AddMetaData( meta, true, true, false );
		}
			
		void OnDestroy()
		{
            setInfoBarVisibilitySignal.RemoveListener( InfoBarVisibilityChanged );
            setInfoBarButtonEnabledStatesSignal.RemoveListener( InfoBarButtonsEnabledStateChanged );

            this.controllerMetaList.Clear();
			this.controllerMetaDictionary.Clear();
		}

		/// <summary>
		/// Lets PushModal pass in a promise it has already returned to its caller; the coroutine
		/// dispatches it when the push completes.
		/// </summary>
		Promise PushView( Promise promise, UIViewControllerMetaData meta, bool animated, bool modalContainer = false )
		{
			StartCoroutine( PushViewCoroutine( promise, meta, animated, modalContainer ) );

			return promise;
		}

		public Promise PushView( UIViewControllerMetaData meta, bool animated, bool modalContainer = false )
		{
			var promise = new Promise();

			return PushView( promise, meta, animated, modalContainer );
		}

		IEnumerator BeforePush( UIViewControllerMetaData meta )
		{
			// Views go under uiContainer unless their metadata targets the match context, which
			// requires the match scene's UI parent.
			Transform viewParent = uiContainer;

			if (meta.targetContext == UITargetContext.Match) {
				if (MatchSceneRoot.instance == null) {
					Logger.Fatal( string.Format( "View '{0}' requires match context to exist!", meta.name ) );
					// This leaves meta.view null, so PushViewCoroutine's second check logs and
					// stops without dispatching its promise.
					yield break;
				}

				viewParent = MatchSceneRoot.instance.matchUIParent;
			}

			if (meta.view == null) {
				// A direct prefab reference is cloned at once; otherwise the prefab is loaded by
				// name through the service and then instantiated.
				if (meta.viewPrefab != null) {
					GameObject go = NGUITools.AddChild( viewParent.gameObject, meta.viewPrefab.gameObject );
					go.name = meta.name;
					
					meta.view = go.transform;
				}
				else {
					yield return StartCoroutine( uiPrefabService.LoadUIPrefabCoroutine( meta.name ) );
					meta.view = uiPrefabService.CreateUIInstanceComponent<Transform>( meta.name, viewParent );
				}
			}

			if (meta.view == null || meta.view.gameObject == null) {
				Logger.Fatal( "PushView : associated view or view prefab for " + meta.name + " is null" );
				yield break;
			}

			// If this is null, PushViewCoroutine treats the entry as a plain object that is
			// toggled with SetActive.
			meta.presentable = meta.view.GetComponent<BasePresentableView>();
			yield return null;
		}

		IEnumerator PushViewCoroutine( Promise promise, UIViewControllerMetaData meta, bool animated, bool modalContainer = false )
		{
			//If we have no view associated with this data then build or clone it
			//This happen when push new views onto the view stack (not from cache)
			if (meta.view == null || meta.view.gameObject == null) {
				yield return StartCoroutine( BeforePush( meta ) );
			}

			// Reached only when BeforePush failed; the promise is not dispatched on this path.
			if (meta.view == null || meta.view.gameObject == null) {
				Logger.Fatal( "PushView : associated view or view prefab for " + meta.name + " is null" );
				yield break;
			}

			navigationViewPushedSignal.Dispatch( meta.name );

            // The confirm dialog leaves every background scene as it was, so it can sit over
            // whatever view is showing.
            if (meta.name != UIPrefabDataBase.ViewIdToViewName(ViewId.CONFIRM_DIALOG))
            {
		        bool wantGaragesceneBackground = viewsWithGarageBackground.Any( id => UIPrefabDataBase.ViewIdToViewName( id ) == meta.name );
                toggleGarageSceneVisibilitySignal.Dispatch(wantGaragesceneBackground);

		        // This is read before the new entry is added, so it names the view being covered.
		        // Leaving home for match_load hides the home scene after half a second rather than
		        // at once.
		        string topViewName = this.TopViewMeta().name;
		        bool wantHomesceneBackground = viewsWithHomeSceneBackground.Any( id => UIPrefabDataBase.ViewIdToViewName( id ) == meta.name );
		        var homeScene = BackgroundScenes.homeScene;
				if (topViewName == "home" && meta.name == "match_load") {
					StartCoroutine( this.HideAfterDelay(homeScene.gameObject, 0.5f));
				} else {
					homeScene.gameObject.SetActive( wantHomesceneBackground );
				}

				bool wantGachasceneBackground = viewsWithGachaSceneBackground.Any( id => UIPrefabDataBase.ViewIdToViewName( id ) == meta.name );
				var gachaScene = BackgroundScenes.gachaScene;
				gachaScene.gameObject.SetActive( wantGachasceneBackground );

				bool wantShopsceneBackground = viewsWithShopSceneBackground.Any( id => UIPrefabDataBase.ViewIdToViewName( id ) == meta.name );
				var shopScene = BackgroundScenes.shopScene;
				shopScene.gameObject.SetActive( wantShopsceneBackground );

				bool wantProgresssceneBackground = viewsWithProgressionSceneBackground.Any( id => UIPrefabDataBase.ViewIdToViewName( id ) == meta.name );
				var progressionScene = BackgroundScenes.progressionScene;
				progressionScene.gameObject.SetActive( wantProgresssceneBackground );
            }

            // A presentable view enters the list and updates the info bar right away. It is added
            // to the dictionary only when PresentView's callback fires, or at once if it is not
            // presented now.
            if (meta.presentable != null) {
				AddMetaData( meta, false, true, modalContainer );

				if ( meta.presentImmediately ) {
					DebugNavAction("presenting view : " + meta.name);

					meta.presentable.PresentView( animated, ( bool animWasCompleted ) =>
						{
							AddMetaData( meta, true, false, modalContainer );

							//List the views that need to display the background scenes
							presentableStateChangeSignal.Dispatch( meta.presentable.state, meta.presentable );
						});
				} else
					AddMetaData( meta, true, false, modalContainer );
			} else
            {
			    // Without a presentable component the view is simply activated and recorded in the
			    // list and the dictionary together.
			    if ( meta.presentImmediately ) {
				    DebugNavAction("presenting view : " + meta.name);

				    meta.view.gameObject.SetActive( true );
			    }
				
				AddMetaData( meta, true, true, modalContainer );
			}

			// Dispatched without waiting for any present animation to finish.
			promise.Dispatch();
		}

		IEnumerator HideAfterDelay(GameObject go, float delay)
		{
			yield return new WaitForSeconds(delay);
			go.SetActive(false);
		}

		/// <summary>
		/// Modal-container calls change nothing, which lets PopModal re-present an entry that is
		/// already in the list without adding it twice. Adding to the list also refreshes the info
		/// bar from that entry.
		/// </summary>
		void AddMetaData( UIViewControllerMetaData meta, bool addToDictionary = true, bool addToList = true, bool modalContainer = false )
		{
            if (modalContainer)
            {
                return;
            }

            if (addToList)
            {
			    controllerMetaList.Add( meta );
                UpdateInfoBarForView(meta);
            }

            if (!addToDictionary)
            {
                return;
            }

            // A name maps to the first entry registered; a later entry with the same name stays in
            // the list but not in the dictionary.
            if (controllerMetaDictionary.ContainsKey( meta.name ))
            {
                Logger.Warn( "View with id '" + meta.name + "' already exist. Ignoring " + meta );
            }
            else
            {
			    controllerMetaDictionary.Add( meta.name, meta );
            }
		}

        public bool IsViewOnStack(ViewId viewId)
        {
            return IsViewOnStack(UIPrefabDataBase.ViewIdToViewName(viewId));
        }

        public bool IsViewOnStack(string viewId)
        {
            // Scans from the top down and stops before index 0, so the root entry is never
            // reported as on the stack.
            for (int i = controllerMetaList.Count-1; i > 0; --i)
            {
                UIViewControllerMetaData viewMeta = controllerMetaList[i];

                if (string.Equals(viewMeta.name, viewId))
                {
                    return true;
                }
            }

            return false;
        }

		public Component TopView()
		{
            UIViewControllerMetaData meta = TopViewMeta();
			return meta.view;
		}

        public BasePresentableView TopPresentableView()
        {
            UIViewControllerMetaData meta = TopViewMeta();
            return meta.presentable;
        }

		public UIViewControllerMetaData TopViewMeta()
		{
			if (this.controllerMetaList == null || this.controllerMetaList.Count < 1) {
				return null;
			}

			return this.controllerMetaList[this.controllerMetaList.Count - 1];
		}

		/// <summary>
		/// Both short overloads hide with disable set to true, so the popped view's object is
		/// deactivated once it is hidden.
		/// </summary>
		public UIViewControllerMetaData PopView()
		{
			return PopView(true, true);
		}

        public UIViewControllerMetaData PopView(bool animated)
        {
            return PopView(animated, true);
        }

        /// <summary>
        /// Swaps the top view for meta without dropping the covered entry from the list. The top is
        /// popped as a modal container, so it stays recorded for PopModal to restore. Without
        /// animation, or when the top has no presentable, the swap happens at once.
        /// </summary>
        public Promise PushModal( UIViewControllerMetaData meta, bool animated, bool disable )
        {
            var topMeta = TopViewMeta();

            if (!animated || topMeta.presentable == null)
            {
                PopView( animated, disable, modalContainer:true );
                return PushView( meta, animated);
            }

            // In the animated path the new view is pushed by the createUI action carried on the
            // transition signal. The returned promise is therefore dispatched only after that
            // action runs and the push coroutine finishes.
            var promise = new Promise();

            // Dispatch transition
            Action createUI = () =>
            {
                PushView(promise, meta, animated);
            };

            // The transition also receives the outgoing view's completion callbacks.
            UITransitionData data = new UITransitionData( createUI, topMeta.presentable.onTransitionOutCompleted, topMeta.presentable.onTransitionFullyCompleted );
            transitionSignal.Dispatch(data);

            PopView( animated, disable, modalContainer:true );

            // Builds or loads the incoming view and calls BeforePresent while the transition runs,
            // so PushViewCoroutine finds the view ready and skips BeforePush.
            StartCoroutine( BeforePushThenPresent( meta ) );

            return promise;
        }

        IEnumerator BeforePushThenPresent( UIViewControllerMetaData meta )
        {
            yield return StartCoroutine( BeforePush( meta ) );

            if (meta.presentable != null)
            {
                meta.presentable.BeforePresent();
            }
        }

        public UIViewControllerMetaData PopModal( bool animated, bool disable )
        {
            // Needs at least the root, a main view and the modal itself.
            if (controllerMetaList.Count < 3) {
                Logger.Warn("Trying to pop main, possibly calling PopCurrentScreenTriggerAction where we should not be doing so");
                return null;
            }

            // The modal is removed from the list, but for a presentable view that removal waits
            // for its hide callback.
            var poppedMeta = PopView( animated, disable, modalContainer:false );
            if (poppedMeta == null) {
                return null;
            }

            //Restore the previous view
            for (int i = controllerMetaList.Count-1; i > 0; --i)
            {
                // Walks down from the top, skips any entry still carrying the popped name because
                // it may remain while its hide animates, and re-presents the first other entry.
                // Example: with root, main, X, modal, the modal is popped and X is re-pushed as a
                // modal container, so X is not added to the list again.
                UIViewControllerMetaData meta = controllerMetaList[i];

                if (string.Equals( meta.name, poppedMeta.name))
                    continue;

                PushView(meta, animated, modalContainer:true);

                return meta;
            }

            return null;
        }

        //When pushing (or popping) modals onto the stack make sure we add/remove a modal container so we push / pop from the main
        //view controller stack
        public UIViewControllerMetaData PopView(bool animated, bool disable, bool modalContainer=false)
		{
			//Do not pop off the main item
			UIViewControllerMetaData topMeta = TopViewMeta();
			// Returns null when the top is the root reference held in meta.
			if (topMeta == meta) {
				return null;
			}

            DebugNavAction("pop view " + topMeta.name);

			// A presentable view is removed in its hide callback, so the returned entry may still
			// be the list's top when this method returns. Navigation input stays blocked until
			// that callback runs.
			if (topMeta.presentable != null)  {

                inputService.SetInputState(false, InputStateFlags.Navigation, null);

				topMeta.presentable.HideView(animated, (bool animWasCompleted) =>
				{
                    inputService.SetInputState(true, InputStateFlags.Navigation, null);

                    //If we are removing a modal container then do not modify the view controller stack
					if (!modalContainer) {
						RemoveMetaData( topMeta );
					}

					// Without disable, the hidden view's object is left active.
					if (disable) {
						topMeta.presentable.gameObject.SetActive(false);

                        //List the scenes that we need to display the background scenes
                        presentableStateChangeSignal.Dispatch(PresentState.Hidden, topMeta.presentable);

						if (NUKE_UI && topMeta.viewPrefab != null) {
            				NGUITools.Destroy(topMeta.view.gameObject);
							topMeta.view = null;
                            topMeta.presentable = null;
						}
					}
				}, redirectAfterHide: false);

			} else {

				// A non-presentable view is deactivated and removed at once, whatever disable
				// says.
				if (topMeta.view != null) {
					topMeta.view.gameObject.SetActive(false);
				}

				if (!modalContainer) {
					RemoveMetaData( topMeta );
				}

				if (NUKE_UI && topMeta.viewPrefab != null) {
            		NGUITools.Destroy(topMeta.view.gameObject);
					topMeta.view = null;
                    topMeta.presentable = null;
				}
			}

			return topMeta;
		}

		/// <summary>
		/// Removes the topmost list entry with that name. The dictionary key is dropped only if no
		/// other entry shares the name, which keeps the dictionary consistent with the list. The
		/// info bar is then refreshed from the new top.
		/// </summary>
		public void RemoveMetaData( UIViewControllerMetaData meta )
		{
			//remove from list
			int i = this.controllerMetaList.FindLastIndex( delegate(UIViewControllerMetaData metaData)
			{
				return metaData.name == meta.name;
			});
			if (i > -1)
				this.controllerMetaList.RemoveAt(i);

			UIViewControllerMetaData removedMeta = this.controllerMetaList.Find( delegate(UIViewControllerMetaData metaData)
			{
				return metaData.name == meta.name;
			});
			if (removedMeta == null) {
				this.controllerMetaDictionary.Remove( meta.name );
            }

            UIViewControllerMetaData topMeta = TopViewMeta();
            UpdateInfoBarForView(topMeta);
        }

		public void PopToView( UIViewControllerMetaData meta, bool animated )
		{
			DebugNavAction("pop to view : " + meta.name);

			// Example: for A, B, C, D with target B at index 1, the loop removes only C, leaving
			// A, B, D; D is then popped below. The top entry stays out of the loop so that PopView
			// hides it.
			int index = this.controllerMetaList.IndexOf( meta );
			if (index == -1)
				return;
			
			List<UIViewControllerMetaData> metas = this.controllerMetaList.ToList();
			for (int i=metas.Count-2;i >= (index + 1);i--)
			{
				UIViewControllerMetaData m = this.controllerMetaList[i];

				// Visible presentables are hidden; other views are deactivated directly.
				if (m.presentable != null && m.presentable.isVisible) {

					m.presentable.HideView(animated);

					//List the scenes that we need to display the background scenes
					presentableStateChangeSignal.Dispatch( PresentState.Hidden, m.presentable );

				} else if (m.view != null) {

				    m.view.gameObject.SetActive(false);
                }

                // Unlike RemoveMetaData, this removes the key even if another entry shares the
                // name.
                this.controllerMetaDictionary.Remove( m.name );
                this.controllerMetaList.RemoveAt(i);
            }

			//Make sure the current view is actually shown and topmost
			if (TopView() != meta.view) {
				// Pops the former top, such as D in the example. If the target was already on top,
				// the loop does nothing and no pop happens.
				PopView( animated );
			}
		}

		public void PopToRootView( bool animated )
		{
			// Targets the root entry at index 0.
			PopToView( this.controllerMetaList[0], animated );
		}

        void UpdateInfoBarForView(UIViewControllerMetaData meta)
        {
            InfoBarButtonFlags buttons = meta.infoBarEnabledButtons;

            backButtonFunctionChangedSignal.Dispatch(meta.backButtonFunc);

            // A None back function also clears the ActionOrBackButton bit, so that bit is sent
            // cleared even when the metadata enables it.
            if (meta.backButtonFunc == EBackButtonFunc.None)
            {
                buttons = buttons & ~InfoBarButtonFlags.ActionOrBackButton;
            }

            setInfoBarVisibilitySignal.Dispatch(meta.infoBarVisibility);
            setInfoBarButtonEnabledStatesSignal.Dispatch(buttons);
        }

        /// <summary>
        /// These listeners are registered in InitWithRootView and record what the info bar was last
        /// told.
        /// </summary>
        void InfoBarVisibilityChanged(InfoBarVisibilityFlags flags)
        {
            this.infoBarVisibilityFlags = flags;
        }

        void InfoBarButtonsEnabledStateChanged(InfoBarButtonFlags flags)
        {
            this.infoBarButtonsActiveFlags = flags;
        }

        void DebugNavAction(string msg)
        {
            Logger.Log("[NavAction] " + msg, GameLoggerLevel.UI);
        }
    }
}

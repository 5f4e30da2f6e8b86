/*
 * Turns view ids, view names and navigation infos into push and pop calls on the current
 * UINavigationController, and wraps their completion in promises and UINavigationSignal
 * dispatches. A controller must be set through SetCurrentNavigationController first; until then
 * PerformNavigationOperation returns promises that never fire. The service also owns a global UI
 * input switch: DisableUIInput blocks generic input and can start a busy check coroutine through
 * the executor. That coroutine shows a busy indicator once a threshold passes and hides it when
 * EnableUIInput turns input back on. The shared inputEnabled flag gates the busy loop and both
 * back button flags.
 */
using System.Collections;
using System.Collections.Generic;
using strange.extensions.promise.impl;
using strange.extensions.injector.api;
using UnityEngine;

namespace RalveZa
{
	/// <summary>
	/// Front end to the current UINavigationController: turns view ids and navigation infos into
	/// stack operations and owns the global input and busy state.
	/// </summary>
	public class UINavigationService : INavigationService
	{
		/// <summary>
		/// Null until SetCurrentNavigationController runs. IsViewOnStack, PopModalView and the two
		/// info bar properties use it without a null check, unlike GetTopViewMeta.
		/// </summary>
		private UINavigationController navController;

		private bool _backButtonCommandEnabled;
		public bool  backButtonCommandEnabled {
			// Both back button flags read false whenever UI input is disabled, whatever their
			// stored value.
			get { return _backButtonCommandEnabled && inputEnabled; }
			set { _backButtonCommandEnabled = value; }
		}

        private bool _androidBackButtonCommandEnabled;
        public bool androidBackButtonCommandEnabled {
            get { return _androidBackButtonCommandEnabled && inputEnabled; }
            set { _androidBackButtonCommandEnabled = value; }
        }
        
        /// <summary>
        /// These pass through the flags the controller caches from its info bar signal listeners.
        /// </summary>
        public InfoBarVisibilityFlags infoBarVisibilityFlags { get { return navController.infoBarVisibilityFlags; } }
        public InfoBarButtonFlags infoBarButtonsActiveFlags { get { return navController.infoBarButtonsActiveFlags; } }
        
		/// <summary>
		/// Read by the back button getters and by the busy loop, which keeps running for as long as
		/// this is false.
		/// </summary>
		private bool inputEnabled = true;

        /// <summary>
        /// Counts up only while input is disabled and below the threshold. Only HideBusy resets it
        /// to 0.
        /// </summary>
        private float busyTimer;
        private float busyThreshold;
        private bool busyActive;
        private IBusyCallback busyCallbackHandler;
        private bool showindGenericBusy;
        private EnumBusyType busyType;

        /// <summary>
        /// Default for the view id used after a PvE return.
        /// </summary>
        private ViewId screenToReturnToAfterPve = ViewId.DECK_COLLECTION_MANAGEMENT;
        private float defaultBusyThreshold = 2.0f;

        [Inject(GameSceneInjection.MAIN_INJECTION_BINDER)]
        public ICrossContextInjectionBinder injectionBinder { get; set; }

		[Inject] public UINavigationSignal uiNavigationSignal	{ get; set; }
        [Inject] public UINavigationInfoSignal uiNavigationInfoSignal { get; set; }
		[Inject] public HideLoadingScreenSignal hideLoadingScreenSignal { get; set; }

        [Inject] public GoToGarageSignal goToGarageSignal { get; set; }
        [Inject] public GoToFTUESignal goToFTUESignal { get; set; }
        [Inject] public GoBackSignal goBackSignal { get; set; }

		[Inject] public IOperationExecutor executor	{ get; set; }
        [Inject] public IInputService inputService { get; set; }

        [PostConstruct]
        public void PostConstruct()
        {
            // Both back button flags start enabled. Their getters still return false while UI
            // input is disabled.
            this.backButtonCommandEnabled = true;
            this.androidBackButtonCommandEnabled = true;

            RegisterListeners();
        }

        private void RegisterListeners()
        {
            uiNavigationInfoSignal.AddListener(OnNavigationInfoSignal);

            // Entry points
            goToGarageSignal.AddListener(OnReturnToGarage);
            goToFTUESignal.AddListener(OnReturnToFTUE);

            goBackSignal.AddListener(OnGoBack);
        }

        void OnNavigationSignal( UINavigationOperationType operationType, ViewId viewId, bool animated)
		{
			PerformNavigationOperation<Component> (operationType, viewId, animated);
		}

        void OnNavigationInfoSignal( UINavigationInfo info)
        {
            PerformNavigationOperation<Component>(info);
        }

        void OnReturnToGarage()
        {
            PopToMainAndPushView(ViewId.CEOGARAGE);
        }

        void OnReturnToFTUE()
        {
            PopToMainAndPushView(ViewId.FTUE_INTRO);
        }

        void OnGoBack()
        {
            // Back is treated as a modal pop. With ViewId.INVALID the meta stays null, which
            // POPMODAL never reads because it takes the result of PopModal instead.
            PerformNavigationOperation<Component>(UINavigationOperationType.POPMODAL, ViewId.INVALID, true);
        }

        public UIViewControllerMetaData GetTopViewMeta()
		{
			return (this.navController != null) ? this.navController.TopViewMeta () : null;
		}

        public bool IsViewOnStack(ViewId viewId)
        {
            return navController.IsViewOnStack(viewId);
        }

		public bool IsViewOnTop(ViewId viewId)
		{
			UIViewControllerMetaData meta = this.GetTopViewMeta();

			// The check compares names, so a view pushed by name matches if its name equals the
			// name mapped from the id.
			return (meta != null && meta.name == UIPrefabDataBase.ViewIdToViewName( viewId ));
		}

		public UINavigationController GetCurrentNavigationController()
		{
			return this.navController;
		}
			
		/// <summary>
		/// Swapping controllers injects the new one via the main injection binder; setting the same
		/// instance again is a no-op.
		/// </summary>
		public void SetCurrentNavigationController( UINavigationController navigationController )
		{
			if (this.navController != null) {
				Logger.Debug ("Current navigation controller: " + this.navController.ToString () + " is being replaced by: " + navigationController.ToString ());
			}

			if (this.navController == navigationController) {
				Logger.Debug ("Setting the same current navigation controller: " + this.navController.ToString ());
				return;
			}

			this.navController = navigationController;
			// Injection fills the new controller's [Inject] properties, such as its signals and
			// services, from the main binder. The controller uses those without null checks.
			injectionBinder.injector.Inject (this.navController);
		}

		Promise<T> PerformNavigationOperation<T>( UINavigationOperationType operationType, ViewId viewId, bool animated ) where T : Component
		{
            UINavigationInfo info = new UINavigationInfo();
            info.operationType = operationType;
            info.viewId = viewId;
            info.animated = animated;

            return PerformNavigationOperation<T>(info);
		}

        /// <summary>
        /// With no controller the returned promise is never dispatched. A view name takes
        /// precedence over a view id.
        /// </summary>
        public Promise<T> PerformNavigationOperation<T>(UINavigationInfo info) where T : Component
        {
            var promise = new Promise<T>();

            if ( this.navController == null ) {
                Logger.Debug("Current navigation controller is null, try calling SetCurrentNavigationController() before sending a signal");
                return promise;
            }

            UIViewControllerMetaData meta = null;

            // For example, an info with both viewName and viewId set resolves by name only. With
            // neither set, meta stays null.
            if ( !string.IsNullOrEmpty (info.viewName) ) {
                meta = UIPrefabDataBase.ViewByName( info.viewName );
            }
            else if ( info.viewId != ViewId.INVALID ) {
                meta = UIPrefabDataBase.ViewByViewId( info.viewId );
            }
            
            DebugNavigationSignals("" + info.operationType + " : " + info.viewId +" : " + info.animated + " : " + (meta != null ? meta.name : "NULL_META"));

            switch (info.operationType) {
            case UINavigationOperationType.POP:
                // POP and POPTO dispatch the navigation signal right away, before any hide
                // animation ends. The returned promise is left undispatched.
                this.navController.PopView( info.animated );
                this.uiNavigationSignal.Dispatch( UINavigationOperationType.POP, info.viewId, true );
                break;

            case UINavigationOperationType.POPTO:
                // PopToView reads meta.name on entry, so POPTO needs an id or name that resolves.
                this.navController.PopToView( meta, info.animated );
                this.uiNavigationSignal.Dispatch( UINavigationOperationType.POPTO, info.viewId, true );
                break;

            case UINavigationOperationType.PUSH:
                // meta may be null if the id or name is unknown; the push then throws inside the
                // controller.
                this.navController.PushView( meta, info.animated, false ).Then(() => {
                        // This runs once the controller's promise fires, which is when presenting
                        // has started. If the view has no T, GetComponent gives null.
                        promise.Dispatch( meta.view.GetComponent<T>() );
                    }
				);
                break;

            case UINavigationOperationType.PUSHMODAL:
                // PushModal is always asked to deactivate the view it hides (disable is true).
                this.navController.PushModal( meta, info.animated, true ).Then(() => {
                        promise.Dispatch( meta.view.GetComponent<T>() );
                    }
                );
                break;

            case UINavigationOperationType.POPMODAL:
                // Only dispatched when a view was restored; an empty pop leaves the promise
                // pending.
                meta = this.navController.PopModal( info.animated, true );
                if (meta != null && meta.view != null) {
                    promise.Dispatch( meta.view.GetComponent<T>() );
                }
                break;

            case UINavigationOperationType.POPTOMAINANDPUSH:
                // Pops the stack to the main view without animation first, so the push lands right
                // above it.
                PopToMain( false );
                // This case dispatches the PUSH signal itself. The plain PUSH case leaves that to
                // the PushView and PushModalView wrappers.
                this.navController.PushView( meta, info.animated, false ).Then(() => {
                        promise.Dispatch( meta.view.GetComponent<T>() );
                        this.uiNavigationSignal.Dispatch( UINavigationOperationType.PUSH, info.viewId, info.animated );
                    }
                );
                break;
            }

            return promise;
        }

        //Functions for opening / closing views
        public Promise PushView( ViewId viewId, bool animated = true )
        {
            var p = new Promise();
            // The PUSH signal goes out only after the push promise resolves, so listeners see a
            // view that is already created. If the push never completes, neither the signal nor p
            // fires.
            this.PerformNavigationOperation<Component>( UINavigationOperationType.PUSH, viewId, animated ).Then( (comp) =>
                {
                    this.uiNavigationSignal.Dispatch( UINavigationOperationType.PUSH, viewId, animated );
                    p.Dispatch();
                }
            );

            return p;
        }

        public Promise<T> PushView<T>( ViewId viewId, bool animated = true ) where T : Component
        {
            var p = new Promise<T>();
            this.PerformNavigationOperation<T>( UINavigationOperationType.PUSH, viewId, animated ).Then( (comp) =>
                {
                    this.uiNavigationSignal.Dispatch( UINavigationOperationType.PUSH, viewId, animated );
                    p.Dispatch(comp);
                }
            );

            return p;
        }

		public Promise PushModalView( ViewId viewId )
		{
            var p = new Promise();
			// Modal pushes through this wrapper are always animated.
			this.PerformNavigationOperation<Component>( UINavigationOperationType.PUSHMODAL, viewId, true ).Then( (comp) =>
				{
					this.uiNavigationSignal.Dispatch( UINavigationOperationType.PUSHMODAL, viewId, true );
                    p.Dispatch();
				}
			);

            return p;
		}

        public Promise<T> PushModalView<T>( ViewId viewId ) where T : Component
        {
            var p = new Promise<T>();
            this.PerformNavigationOperation<T>( UINavigationOperationType.PUSHMODAL, viewId, true ).Then( (comp) =>
                    {
                    this.uiNavigationSignal.Dispatch( UINavigationOperationType.PUSHMODAL, viewId, true );
                    p.Dispatch(comp);
                    }
            );

            return p;
        }

        public void PopModalView()
        {
            // This goes straight to the controller, so no navigation signal is sent and the
            // restored view's meta is discarded.
            this.navController.PopModal( true, true );
        }

		public void PopToMain( bool animated = true )
		{
			// The main view's meta is resolved from ViewId.MAINVIEW, and the call is routed
			// through POPTO, which also dispatches the POPTO signal.
			this.PerformNavigationOperation<Component>( UINavigationOperationType.POPTO, ViewId.MAINVIEW, animated );
		}

		/// <summary>
		/// The pop to main is animated here, but the push starts at once and does not wait for it.
		/// </summary>
		public Promise PopToMainAndPushView( ViewId viewId )
		{
			PopToMain ();
			return PushView( viewId );
		}

		/// <summary>
		/// A no-op if input is already disabled, so the first caller's busy type, threshold and
		/// callback win until EnableUIInput. A non-positive threshold falls back to 2 s.
		/// </summary>
		public void DisableUIInput(EnumBusyType busyType = EnumBusyType.None, float busyThreshold = -1.0f, IBusyCallback busyCallbackHandler = null)
		{
            if (GameProperties.skipUIInputBusy) {
                return;
            }

			if (!inputEnabled)
				return;

			inputEnabled = false;
            // For example, a threshold of 0 or the default -1 gives 2.0 seconds, while 3.5 stays
            // 3.5.
            this.busyThreshold = busyThreshold > 0.0f ? busyThreshold : defaultBusyThreshold;
			this.busyCallbackHandler = busyCallbackHandler != null ? busyCallbackHandler : null;
			this.busyType = busyType;

	        // Only the Generic input flag is set here. The controller toggles the Navigation flag
	        // on its own during pops.
	        this.inputService.SetInputState(inputEnabled, InputStateFlags.Generic, null);

			// The busy check loop only starts for busy types other than None.
			if (busyType != EnumBusyType.None)
			{
                // The executor runs the loop. The loop ends on the first frame after EnableUIInput
                // sets inputEnabled back to true.
                this.executor.Execute( UpdateBusyCheck() );
			}
		}

		public void EnableUIInput()
		{
            if (GameProperties.skipUIInputBusy) {
                return;
            }

            // Busy UI is not touched here. The running busy loop sees the change on its next frame
            // and calls HideBusy.
            if (inputEnabled)
				return;

			inputEnabled = true;

            this.inputService.SetInputState(inputEnabled, InputStateFlags.Generic, null);

        }

		public bool IsUIInputEnabled()
		{
			return inputEnabled;
		}

        //Handle busy states for operations without a callback on when to enable inout
        IEnumerator UpdateBusyCheck()
        {
            while(!inputEnabled)
            {
                // For example, with a 2.0 threshold and a fixed step of 0.02, the busy indicator
                // appears after roughly 100 frames. Once past the threshold, the timer stops
                // growing and busyActive keeps ShowBusy from running more than once.
                if (busyTimer > busyThreshold)
                {
                    if (!busyActive)
                    {
                        ShowBusy();
                    }

                }
                else
                {
                    // Uses the fixed-step delta once per rendered frame, so the elapsed time
                    // tracks frame count rather than real time when frame and fixed rates differ.
                    busyTimer += Time.fixedUnscaledDeltaTime;
                }

                yield return null;
            }
                
            // The loop reaches HideBusy even when the indicator was never shown. It then resets
            // the timer and clears the callback handler either way.
            HideBusy();
		}

		private void ShowBusy()
		{
			busyActive = true;

			// With a Callback type but no handler, nothing is shown, yet busyActive is still set.
			if( busyType == EnumBusyType.Callback && busyCallbackHandler != null)
			{
				busyCallbackHandler.OnShowBusy();
			}
			else if( busyType == EnumBusyType.Generic)
			{
				ShowGenericBusy();
			}
		}

		private void HideBusy()
		{
			if( busyType == EnumBusyType.Callback && busyCallbackHandler != null)
			{
				busyCallbackHandler.OnHideBusy();
			}
			else if( busyType == EnumBusyType.Generic)
			{
				HideGenericBusy();
			}

			// Resetting the timer here means the next disable period counts up from zero again.
			busyTimer = 0f;
			busyActive = false;
			busyCallbackHandler = null;
		}

		private void ShowGenericBusy()
		{
			// This flag only records whether generic busy is showing. The guard makes repeated
			// calls have no further effect.
			if(showindGenericBusy)
				return;
			showindGenericBusy = true;
        }

        private void HideGenericBusy()
        {
			if(!showindGenericBusy)
				return;
			showindGenericBusy = false;
        }

        void DebugNavigationSignals(string msg)
        {
        }
	}
}

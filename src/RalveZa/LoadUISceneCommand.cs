/*
 * Loads the UI scene during app start, then builds and activates the global triggers. Execute sets
 * the loading message and progress, then starts a coroutine. The coroutine starts a fade, waits
 * for the root UI prefab to load, subscribes to navigation-ready, and loads the UI scene
 * additively. When navigation reports ready, the listener is removed and a cleanup coroutine sends
 * completion analytics, starts the closing fades, and releases the command. At the same time the
 * global triggers are built and activated. Analytics signals mark the start and end of the load.
 */
using System.Collections;
using System.Collections.Generic;
using strange.extensions.command.impl;
using RalveZa.TriggerSystem;
using RalveZa.TriggerSystem.Impl;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace RalveZa
{
    public class LoadUISceneCommand : Command
    {
        [Inject] 
        public SceneLoadedSignal sceneLoadedSignal { get; set; }
        
        [Inject] 
        public UINavigationReadySignal uiNavigationReadySignal { get; set; }

        [Inject]
        public IOperationExecutor executor { get; set; }

        [Inject(GameSceneInjection.MAIN_CONTEXT_VIEW)]
        public GameObject mainContextView { get; set; }
        
        [Inject] 
        public ITriggerService triggerService { get; set; }
        
        [Inject] 
        public ITriggerDataLoader triggerDataLoader { get; set; }
        
        [Inject] 
        public ITriggerDataProvider triggerDataProvider { get; set; }
        
        [Inject]
        public IGameIntroService gameIntroService { get; set; }

        [Inject] 
        public IUIPrefabService uiPrefabService { get; set; }
        
        [Inject] public SendAppLoadAnalyticsSignal sendAppLoadAnalyticsSignal { get; set; }
        
        [Inject] public SendAppLoadStateAnalyticsSignal sendAppLoadStateAnalyticsSignal { get; set; }

        [Inject] public GlobalTriggersActivatedSignal globalTriggersActivatedSignal { get; set; }

        [Inject] public IFadeToBlackService fadeToBlackService { get; set; }

        public override void Execute()
        {
            // Kept alive until Cleanup releases it, which only happens after UI navigation reports
            // ready.
            Retain();

            gameIntroService.SetLoadingMessage("LOADING_INITIAL_SCREEN");
            gameIntroService.SetIntroLoadingProgress(GameIntroState.LoadingInitialScreen, 0.0f);
            
            sendAppLoadAnalyticsSignal.Dispatch(new AppLoadAnalyticsParam(AppLoadAnalyticsState.LOAD_UI_SCENE_INIT));
            executor.Execute(WaitForUIPrefabToFinishLoading());
        }

        private IEnumerator WaitForUIPrefabToFinishLoading()
        {
            fadeToBlackService.FadeIn(0.3f, 0.5f);
            
            // The listener and the scene load both wait until the root prefab coroutine has
            // finished.
            yield return executor.ExecuteYieldable(uiPrefabService.LoadUIPrefabCoroutine("root"));

            // Subscribed before LoadScene, so the listener is already in place whenever ready is
            // dispatched.
            uiNavigationReadySignal.AddListener(OnNavigationReady);
            SceneManager.LoadScene(GameScene.UI.id, LoadSceneMode.Additive);
            sceneLoadedSignal.Dispatch(GameScene.UI);
            
            AppLoadState appLoadState = new AppLoadState("load_ui_scene;WaitForUIPrefabToFinishLoading");
            sendAppLoadStateAnalyticsSignal.Dispatch(appLoadState);
        }

        private void OnNavigationReady()
        {
            // Removed on the first call, so a later ready dispatch does not run cleanup or build
            // the triggers again.
            uiNavigationReadySignal.RemoveListener(OnNavigationReady);
            executor.Execute(Cleanup());
            LoadGlobalTriggers();
        }

	    /// <summary>
	    /// Builds a trigger.data object under the main context view, with one container for
	    /// triggers and one for actions. The loader gets the ids of every GLOBAL trigger, which are
	    /// registered as one group, activated, and then announced. Each call adds a new set of
	    /// objects and calls Init on the trigger service again.
	    /// </summary>
	    public void LoadGlobalTriggers()
	    {
		    const string GLOBAL_TRIGGERS_NAME = "GLOBAL_TRIGGERS";

		    Logger.Log("LoadGlobalTriggersCommand");
		    triggerService.Init();

		    var triggerData = GameObjectUtil.AddChild(mainContextView, new GameObject("trigger.data")).gameObject;
		    var triggerContainer = GameObjectUtil.AddChild(triggerData, new GameObject("triggerContainer")).gameObject;
		    var actionContainer = GameObjectUtil.AddChild(triggerData, new GameObject("actionsContainer")).gameObject;

		    List<TriggerScriptInfo> triggerScriptInfoData = triggerDataProvider.GetTriggersOfType(TriggerType.GLOBAL)
			    .ConvertAll(triggerId => new TriggerScriptInfo(triggerId));

		    triggerDataLoader.Init(triggerContainer, actionContainer, triggerScriptInfoData);

		    ITriggerGroup group = new TriggerGroup(GLOBAL_TRIGGERS_NAME, triggerDataLoader);
		    triggerService.AddTriggerGroup(GLOBAL_TRIGGERS_NAME, group);

		    triggerService.ActivateTriggers(GLOBAL_TRIGGERS_NAME);
		    
		    globalTriggersActivatedSignal.Dispatch();
	    }

        private IEnumerator Cleanup()
        {
	        sendAppLoadStateAnalyticsSignal.Dispatch(null);
            sendAppLoadAnalyticsSignal.Dispatch(new AppLoadAnalyticsParam(AppLoadAnalyticsState.LOAD_UI_SCENE_COMPLETE));

            fadeToBlackService.FadeIn(0.0f, 0f);
            fadeToBlackService.FadeOut(1.0f, 0.2f);
            // Waits one frame before Release, so the command outlives the frame in which the fades
            // were started.
            yield return null;

            Release();
        }
    }
}

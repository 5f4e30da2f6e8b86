/*
 * Sets up the UI scene once configuration is ready: it hands the scene's navigation controller and
 * fade panel to their services, shows the main view if the user is already logged in, announces
 * that navigation is ready and creates the persistent views. The persistent container is switched
 * on one frame after the main view push completes or after a return to the UI is requested.
 * Custom-match and go-to-UI signals drive navigation afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using strange.extensions.injector.api;
using UnityEngine;

namespace RalveZa
{
    public class UISceneMediator : ListenerMediator
    {
        [Inject] public IUserModel userModel { get; set; }
        [Inject] public INetworkService networkService { get; set; }
        [Inject] public UISceneView uiView { get; set; }
        [Inject] public UINavigationReadySignal uiNavigationReadySignal { get; set; }
        [Inject] public GoToUISceneSignal goToUISceneSignal { get; set; }
        [Inject] public CustomMatchSelectedSignal customMatchSelectedSignal { get; set; }
        [Inject] public INavigationService navigationService { get; set; }
        [Inject] public IUIPrefabService uiPrefabService { get; set; }
        [Inject] public ITapScreenService tapScreenService { get; set; }
        [Inject] public IInjectionBinder injectionBinder { get; set; }
        [Inject] public IRemoteNotificationService remoteNotificationService { get; set; }
        [Inject] public IFadeToBlackService fadeToBlackService { get; set; }

        protected override void OnConfigReady()
        {
            base.OnConfigReady();

            navigationService.SetCurrentNavigationController(uiView.navigationController);
            uiView.navigationController.InitWithRootView(uiView);
            fadeToBlackService.SetPanel(uiView.fadeToBlackPanel);

            if (userModel.loggedIn)
            {
                LoggedIn();
            }

            tapScreenService.SetColliderInputDetectable(uiView.tapGiantCollider);

            // Dispatched only after the navigation controller, fade panel and tap collider are in
            // place, so listeners can navigate at once.
            uiNavigationReadySignal.Dispatch();

            foreach (var metaData in uiPrefabService.PersistentViews())
            {
                // Each persistent view is instantiated under persistentContainer, and its metadata
                // keeps both the instance and its BasePresentableView, which is null when the
                // prefab has none.
                metaData.view = uiPrefabService.CreateUIInstanceComponent<Transform>(metaData.name, uiView.persistentContainer.transform);
                metaData.presentable = metaData.view.GetComponent<BasePresentableView>();
            }
        }

        protected override void RegisterListeners()
        {
            base.RegisterListeners();
            RegisterListener(this.customMatchSelectedSignal, OnCustomMatch);
            RegisterListener(this.goToUISceneSignal, OnGoToUI);
        }

        private void LoggedIn()
        {
            RemoveIntro();
            uiPrefabService.AddMainView(uiView.mainView);
            // If the main view is already on top, nothing is pushed and the persistent container
            // is not switched on from here.
            if (!navigationService.IsViewOnTop(ViewId.MAINVIEW))
            {
                navigationService.PushView(ViewId.MAINVIEW).Then(()=>
                {
                    StartCoroutine(OnMainLoaded());
                });
            }
        }

        private void OnGoToUI()
        {
            StartCoroutine(OnMainLoaded());
            // Pops back to the main view and pushes the headquarters on top, while the coroutine
            // switches the container on one frame later.
            navigationService.PopToMainAndPushView(ViewId.HEADQUARTERS);
        }

        private IEnumerator OnMainLoaded()
        {
            // Activation is deferred by one frame after the caller starts this coroutine.
            yield return null;
            uiView.persistentContainer.SetActive(true);
        }

        private void RemoveIntro()
        {
            // The login landing object is only deactivated and stays in the scene, while the intro
            // object is destroyed; either may be absent.
            var LoginLanding = GameObject.FindGameObjectWithTag("LoginLanding");
            if (LoginLanding != null)
            {
                LoginLanding.SetActive(false);
            }
                        
            var intro = GameObject.FindGameObjectWithTag("GameIntro");
            if (intro != null)
            {
                Destroy(intro);
            }
        }
        
        private void OnCustomMatch()
        {
            navigationService.PushModalView(ViewId.BATTLE_CREATION);
        }  
    }
}

/*
 * Puts the intro screen on display at startup. It instantiates the GameIntro prefab from
 * Resources, parents it under the context view, then initializes the intro service and shows the
 * main logo. It finishes by sending the LOAD_LOGO analytics state. The command runs synchronously.
 */
using strange.extensions.command.impl;
using strange.extensions.context.api;
using UnityEngine;

namespace RalveZa
{
    public class LoadLogoCommand : Command
    {
        //
        // properties
        //

        [Inject(ContextKeys.CONTEXT_VIEW)] public GameObject contextView { get; set; }
        [Inject] public IGameIntroService gameIntroService { get; set; }

        //
        // implementation
        //

        public override void Execute()
        {
            Logger.Log("LoadLogoCommand", GameLoggerLevel.COMMANDS);

            TestFrameworkImpl.GetInstance().StartTest("Start");

            GameObject gameIntro = Resources.Load<GameObject>("Prefabs/UI/GameIntro");
            GameObject intro = Object.Instantiate(gameIntro);
            intro.name = "GameIntro";
            intro.transform.parent = contextView.transform;

            // The intro object is created and parented before the service is initialized and asked
            // to show the logo.
            gameIntroService.Init();
            gameIntroService.ShowMainLogo();

            TurboAnalyticsNetworkService.SendAppLoadAnalyticsPriService(AppLoadAnalyticsState.LOAD_LOGO);
        }
    }
}

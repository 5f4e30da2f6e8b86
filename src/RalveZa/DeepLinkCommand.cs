using System;
using strange.extensions.command.impl;
using UnityEngine;
using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// Handles an in-game link: either an app route string or a prepared navigation request.
    /// </summary>
    public class DeepLinkCommand : Command
    {
        // a URL that starts with this prefix is internal to the game and does not represent a web page
        public static string APP_ROUTE_PREFIX = "app://";
        public static string PLATFORM_STORE_URL = "platform_store";
        public static string ENTER_BATTLE_URL = "enter_battle";

        [Inject]
        public UINavigationInfo navigationInfo { get; set; }
        [Inject]
        public INavigationService navigationService { get; set; }
        [Inject]
        public IRewardsService rewardsService { get; set; }
        [Inject]
        public LoadQuickMatchSignal loadQuickMatchSignal { get; set; }

        public override void Execute()
        {
            // An empty or null route means the navigation info is used as it stands.
            if (!string.IsNullOrEmpty(navigationInfo.route))
            {
                ParseAppPath(navigationInfo.route);
            }
            else
            {
                navigationService.PerformNavigationOperation<Component>(navigationInfo);
            }
        }

        private void ParseAppPath(string path)
        {
            // for a route to be recognized by the game, it must have this prefix (so we can also use website URLs for some stuff)
            if (!path.Contains(APP_ROUTE_PREFIX))
            {
                return;
            }

            // cut off the prefix and split the route string
            var relativePath = path.Replace(APP_ROUTE_PREFIX, string.Empty);
            var routeComponents = relativePath.Split('/');

            // Split always returns at least one element, so only the first component is tested
            // below.
            if (routeComponents.Length == 0)
            {
                return;
            }
            // handle special app:// URLs
            if (routeComponents[0] == PLATFORM_STORE_URL)
            {
                CreateAppStoreReview();

                return;
            }
            if (routeComponents[0] == ENTER_BATTLE_URL)
            {
                loadQuickMatchSignal.Dispatch(string.Empty);

                return;
            }
            // the first component is the name of the view
            string viewId = routeComponents[0];

            // perform navigation and then pass on additional URL components to the routeable view
            navigationService.PerformNavigationOperation<NavigationRoutable>(new UINavigationInfo(UINavigationOperationType.POPTOMAINANDPUSH, viewId, true))
                .Then(routable =>
                {
                    // we're not passing any route parameters, nothing to do here
                    if (routeComponents.Length == 1)
                    {
                        return;
                    }

                    if (routable == null)
                    {
                        Logger.Warn("View is called with a route parameters, but does not contain a Routable interface: " + path);
                    }

                    // skip first (view name) and last (empty string) element
                    var parameters = new List<string>();
                    for (int i = 1; i < routeComponents.Length - 1; i++)
                    {
                        parameters.Add(routeComponents[i]);
                    }

                    if (routable != null)
                    {
                        routable.InitWithRouteParams(parameters);
                    }
                });
        }

        private void CreateAppStoreReview()
        {
            // Kept alive until the achievement event is tracked, after which the store link opens.
            Retain();
            this.rewardsService.TrackAchievementEvent("app_store_review", () =>
            {
                Release();
                NativeUtil.OpenAppStoreLink();
            });
        }
    }
}

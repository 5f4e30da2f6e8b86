using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>   
    /// Supports initialization of a navigation view after it's been instantiated by the NavigationController.
    /// This is being used by one-off components like VictoryView where it is determined in BattleExecution then routed through the NavigationController.
    /// </summary>
    public interface INavigationRoutable
    {
        /// <summary>
        /// Receives the route parameters after the navigation controller instantiates the view.
        /// </summary>
        void InitWithRouteParams(List<string> routeParams);
    }
}

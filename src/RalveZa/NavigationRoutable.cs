using UnityEngine;
using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// Derive from this class to allow you to receive and process route params
    /// </summary>
    public class NavigationRoutable : MonoBehaviour, INavigationRoutable
	{
        /// <summary>
        /// Not readonly, so InitWithRouteParams replaces the list reference instead of copying it.
        /// </summary>
        protected List<string> routeParams = new List<string>();

        public virtual void InitWithRouteParams(List<string> routeParams)
        {
            this.routeParams = routeParams;
        }
    }
}

/*
 * Holds the inspector settings for a deep-link button: whether to fade, where to navigate and the
 * fade and pause timings. It also gives lazy access to the BasicButtonView on the same GameObject,
 * which RequireComponent guarantees.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
    [RequireComponent(typeof(BasicButtonView))]
    public class DeepLinkButtonView : View
    {
        public bool fadeToBlack;

        public UINavigationInfo navigationInfo;

        public NavigationConditionFullfilledHandler navigationConditionHandler;

        public float fadeDuration = .2f;
        public float firstPauseDuration = .2f;
        public float pauseDuration = .2f;
        private bool isFirstTap = true;

        private BasicButtonView _buttonView;

        public BasicButtonView buttonView
        {
            get
            {
                // Cached on first access; GetComponent runs again only if the cached reference is
                // null or the component was destroyed.
                if (_buttonView == null)
                {
                    _buttonView = GetComponent<BasicButtonView>();
                }

                return _buttonView;
            }
        }

        protected override void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// Replaces any inspector-set navigation info with a new one holding only the route. The
        /// label changes only when key is non-empty; otherwise the existing text stays.
        /// </summary>
        public void Init(string route, string key)
        {
            navigationInfo = new UINavigationInfo();
            navigationInfo.route = route;

            if (!string.IsNullOrEmpty(key))
            {
                buttonView.label.SetLabel(key);
            }
        }
    }
}

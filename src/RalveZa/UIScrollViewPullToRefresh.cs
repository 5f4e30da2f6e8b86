/*
 * Starts a pull-to-refresh when the scroll view comes to rest with its clip offset inside a narrow
 * band at or just below constraintForRefresh. It then stops the spring, dispatches
 * PullToRefreshStartedSignal and shows the indicator texture, and it stops checking while the
 * refresh is in progress. Enabling the object clears that state.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
    public class UIScrollViewPullToRefresh : View
    {
        public UIScrollView scrollView;
        public float constraintForRefresh = 225f;
        public float constraintHeight = 0.001f;
        public float cooldownPeriod = 0.3f;
        public UITexture pullToRefreshTexture;

        private bool _contentRefreshInProgress;
        private bool _animatingToPullToRefresh;

        [Inject] public PullToRefreshStartedSignal pullToRefreshStartedSignal { get; set; }

        public bool animatingToPullToRefresh
        {
            get
            {
                return _animatingToPullToRefresh;
            }
            set
            {
                if (_animatingToPullToRefresh == value)
                {
                    return;
                }
                _animatingToPullToRefresh = value;

            }
        }

        /// <summary>
        /// Setting a new value also shows or hides the indicator texture; assigning the current
        /// value does nothing.
        /// </summary>
        public bool contentRefreshInProgress
        {
            get
            {
                return _contentRefreshInProgress;
            }
            set
            {
                if (_contentRefreshInProgress == value)
                {
                    return;
                }
                _contentRefreshInProgress = value;

                if (pullToRefreshTexture != null)
                    pullToRefreshTexture.gameObject.SetActive(_contentRefreshInProgress);
            }
        }

        protected override void Awake()
        {
            base.Awake();
            // When an indicator is assigned, the first UITexture found among the children replaces
            // it and is hidden until a refresh starts.
            if (pullToRefreshTexture != null)
            {
                pullToRefreshTexture = GetComponentInChildren<UITexture>();
                pullToRefreshTexture.gameObject.SetActive(false);
            }
        }

        protected void OnEnable()
        {
            contentRefreshInProgress = false;
            _animatingToPullToRefresh = false;
        }

        private void LateUpdate()
        {
            // Once a refresh has started nothing below runs, so it stays in progress until
            // contentRefreshInProgress is set false from outside or by OnEnable.
            if (_contentRefreshInProgress)
            {
                return;
            }

            var clipOffset = scrollView.panel.clipOffset.y;
            if (!scrollView.canMoveVertically)
            {
                // When the content cannot scroll vertically the offset counts as 0, which with the
                // default values never lands in the trigger band.
                clipOffset = 0f;
            }

            if (scrollView.currentMomentum.magnitude < 0.00001)
            {
                // The trigger band is (constraintForRefresh - constraintHeight,
                // constraintForRefresh]: with 225 and 0.001, an offset of exactly 225 fires, but
                // 224.9 or 225.1 does not.
                if (clipOffset <= constraintForRefresh && clipOffset > (constraintForRefresh - constraintHeight))
                {
                    // Disabling the spring stops the scroll view from springing back while the
                    // refresh runs.
                    scrollView.DisableSpring ();

                    pullToRefreshStartedSignal.Dispatch();
                    contentRefreshInProgress = true;
                    _animatingToPullToRefresh = false;
                }
            }
            else
            {
                contentRefreshInProgress = false;
            }
        }

    }
}

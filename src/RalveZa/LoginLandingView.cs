/*
 * Login screen view whose processing flag shows or hides the loading indicator and the background
 * collider object together.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
    public class LoginLandingView : View
    {
        public InputDetectable startInputDetectable;
        public InputDetectable facebookSignInInputDetectable;
        public BoxCollider backgroundCollider;
        public GameObject loginErrorMessage;
        public GameObject loadingIndicator;

        private bool _processing;

        private void OnEnable()
        {
            // Each time the view is enabled it starts out not processing, with both objects
            // hidden.
            processing = false;
        }

        public bool processing
        {
            get
            {
                return _processing;
            }
            set
            {
                _processing = value;
                loadingIndicator.SetActive(value);
                backgroundCollider.gameObject.SetActive(value);
            }
        }
    }
}

using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
    /// <summary>
    /// The Facebook button: it logs in when logged out and out when logged in, and shows which.
    /// </summary>
    public class FacebookButtonView : View
    {
        public BasicButtonView button;
        public GameObject loggedInGo;
        public GameObject loggedOutGo;

        public void SetLoggedIn(bool loggedIn)
        {
            loggedInGo.SetActive(loggedIn);
            loggedOutGo.SetActive(!loggedIn);
        }
    }
}

/*
 * Makes sure the Facebook SDK is initialized and then activates the app. If the SDK is already
 * initialized, activation happens at once; otherwise it waits for the init callback.
 */
using UnityEngine;
using strange.extensions.command.impl;
using Facebook.Unity;

namespace RalveZa
{
    public class StartFBCommand : Command
    {
        public override void Execute()
        {
            Logger.Log("StartFacebookCommand");

            if (FB.IsInitialized)
            {
                FB.ActivateApp();
            }
            else
            {
                FB.Init(() => {
                    Logger.Log("Facebook initialized");
                    FB.ActivateApp();
                });
            }
        }
    }
}

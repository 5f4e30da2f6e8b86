/*
 * Initializes the input service and then the cloud player prefs service. The cloud service gets a
 * collection that holds only the TURBO_SESSION_TOKEN string key.
 */
using strange.extensions.command.impl;
using System.Collections.Generic;

namespace RalveZa
{
    public class StartMainServicesCommand : Command
    {
        [Inject] public IInputService inputService { get; set; }
        [Inject] public ICloudPlayerPrefsService cloudService { get; set; }

        public override void Execute()
        {
            Logger.Log("StartMainServicesCommand");

            inputService.Init();

            List<PlayerPrefsString> playerPrefsStringCollection = new List<PlayerPrefsString> { PlayerPrefsString.TURBO_SESSION_TOKEN };
            // Only the string list is filled; the other two collection arguments are null.
            PlayerPrefsCollection playerPrefsCollection = new PlayerPrefsCollection(playerPrefsStringCollection, null, null);
            cloudService.Init(playerPrefsCollection);
        }
    }
}

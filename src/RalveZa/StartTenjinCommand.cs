/*
 * Gets the Tenjin instance for the given API key and calls Connect on it, after logging.
 */
using strange.extensions.command.impl;
using UnityEngine;
using strange.extensions.context.api;

namespace RalveZa
{
    public class StartTenjinCommand : Command
    {
        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject contextView { get; set; }

        public override void Execute()
        {
            Logger.Log("StarTenjinCommand");
            Tenjin instance = Tenjin.getInstance("YOUR_TENJIN_API_KEY");
            instance.Connect();
        }
    }
}

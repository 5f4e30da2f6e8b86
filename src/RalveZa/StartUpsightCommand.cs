/*
 * Logs and then initializes the Upsight SDK through its global init call.
 */
using strange.extensions.command.impl;

namespace RalveZa
{
    public class StartUpsightCommand : Command
    {
        public override void Execute()
        {
            Logger.Log("StartUpsightCommand");
            global::Upsight.init();
        }
    }
}

/*
 * Logs its own name when executed and does nothing more.
 */
namespace RalveZa
{
    using UnityEngine;
    using strange.extensions.command.impl;

    public class PresentNotificationsCommand : Command
    {
        public override void Execute()
        {
            Logger.Log("PresentNotificationsCommand");
        }
    }
}

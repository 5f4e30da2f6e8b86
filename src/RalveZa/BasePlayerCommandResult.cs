/*
 * Default command result that listeners fill in. subCommands and extensionData are created in the
 * constructor and have private setters, so listeners can always append to them but cannot replace
 * them. visualsDisableInput is false unless a subclass overrides it.
 */
using System.Collections.Generic;

namespace RalveZa
{
    public class BasePlayerCommandResult : IPlayerCommandResult
    {
        public long commandExecuterFlags { get; set; }
        public List<IPlayerCommand> subCommands { get; private set; }
        public PlayerCommandResultExtensionData extensionData { get; private set; }

        public CommandTrackEventResult commandTrackEventResult { get; set; }

        public BasePlayerCommandResult()
        {
            subCommands = new List<IPlayerCommand>();
            extensionData = new PlayerCommandResultExtensionData();
        }

        public virtual bool visualsDisableInput
        {
            get { return false; }
        }
    }
}

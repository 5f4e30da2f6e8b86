using System.Collections.Generic;

namespace RalveZa.Spark.Impl
{
    /// <summary>
    /// What a think ends with: the player commands of the chosen action, in order.
    /// </summary>
    public class FinalCommands
    {
        public FinalCommands(List<IPlayerCommand> commands)
        {
            this.commands = commands;
        }

        public List<IPlayerCommand> commands { get; private set; }
    }
}

/*
 * Builds a command record from a command number, a turn number, serialized command data and an
 * optional key.
 */
namespace RalveZa
{
    public partial class CommandVO
    {
        public CommandVO(int commandNr, int turnNr, string commandData, string key = "")
        {
            this.commandNr = commandNr;
            this.turnNr = turnNr;
            this.commandData = commandData;
            this.key = key;
        }
    }
}

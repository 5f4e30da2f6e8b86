namespace RalveZa
{
    /// <summary>
    /// One recorded command, identified by its number, turn number, data and key.
    /// </summary>
    public class CommandVO
    {
        public int commandNr = 0;
        public int turnNr = 0;
        public string commandData;
        public string key;

        public CommandVO(int commandNr, int turnNr, string commandData, string key)
        {
            this.commandNr = commandNr;
            this.turnNr = turnNr;
            this.commandData = commandData;
            this.key = key;
        }

        public bool isEqual(int commandNr, int turnNr, string commandData, string key)
        {
            // Equality needs all four fields to match. commandData and key must not be null, or
            // Equals throws.
            return this.commandNr == commandNr && this.turnNr == turnNr && this.commandData.Equals(commandData) && this.key.Equals(key);
        }

        public override string ToString()
        {
            return "Key: " + key + " , commandNr: " + commandNr + " , turnNr: " + turnNr + " : " + commandData;
        }
    }
}

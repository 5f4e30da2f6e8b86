/*
 * Records one match command with its numbering, its owner key and the time since the match
 * started, and compares commands by their content fields.
 */
using System;

namespace RalveZa
{
    public partial class CommandVO
    {
        public int commandNr;
        public int turnNr;
        public string commandData;
        public string key;
        public TimeSpan timeStamp;
        
        public CommandVO (int commandNr, int turnNr, string commandData, string key, DateTime matchStarted)
        {
            this.commandNr = commandNr;
            this.turnNr = turnNr;
            this.commandData = commandData;
            this.key = key;
            timeStamp = DateTime.UtcNow.Subtract(matchStarted);
        }

        /// <summary>
        /// timeStamp is not compared, so the same command recorded at two different moments still
        /// counts as equal; key defaults to an empty string.
        /// </summary>
        public bool isEqual(int commandNr, int turnNr, string commandData, string key = "")
        {
            return (this.commandNr == commandNr && this.turnNr == turnNr && this.commandData.Equals(commandData) && this.key.Equals(key));
        }

        public override string ToString()
        {
            return string.Format("Key: {0} , commandNr: {1} , turnNr: {2} : {3}" , key, commandNr, turnNr, commandData);
        }
    }
}

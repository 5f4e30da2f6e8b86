/*
 * Stores the ordered player commands of a match and splits them into turns. turnStartIndices holds
 * the index of each turn's first command. It always starts with 0, and each EndTurnPlayerCommand
 * adds the index just after itself. That happens either as the command is added or when
 * RecalcIndices rebuilds the list after a removal or deserialization.
 */
using System.Collections.Generic;
using System.Linq;

namespace RalveZa
{
    public class ListPlayerCommandContainer : IPlayerCommandContainer
    {
        protected List<IPlayerCommand> commands;
        protected List<int> turnStartIndices;

        public ListPlayerCommandContainer()
        {
            Reset();
        }
        
        public int totalTurns
        {
            get
            {
                if (commands.Count == 0)
                {
                    return 0;
                }
                
                // After a trailing end turn, the last start index points past the list at a turn
                // with no commands yet, so that turn is not counted. [Move, EndTurn] gives indices
                // [0,2] and 1 turn, while [Move, EndTurn, Move] gives 2 turns.
                return (commands.Last() is EndTurnPlayerCommand) ? (turnStartIndices.Count - 1) : (turnStartIndices.Count);
            }
        }
        
        public virtual void AddCommand(IPlayerCommand command)
        {
            commands.Add(command);
            
            if (command is EndTurnPlayerCommand)
            {
                turnStartIndices.Add(commands.Count);
            }    
        }

        public List<IPlayerCommand> GetTurnCommands(int turnIndex)
        {
            if (turnIndex < 0 || turnIndex >= turnStartIndices.Count)
            {
                BattleCoreLogger.Error("Turn index out of range " + turnIndex);
                return new List<IPlayerCommand>();
            }
            
            int startIndex = turnStartIndices[turnIndex];
            
            // A start index equal to the command count marks a turn opened by an end turn but
            // still empty; an empty container hits this for turn 0.
            if (startIndex >= commands.Count)
            {
                BattleCoreLogger.Error("Turn " + turnIndex + " has not started yet.");
                return new List<IPlayerCommand>();
            }

            if (turnIndex + 1 >= turnStartIndices.Count)
            {
                return commands.GetRange(startIndex, commands.Count - startIndex);
            }
            
            // Example: indices [0,2,5] with 7 commands give turn 1 the commands at positions 2 to
            // 4, and turn 2 everything from 5 on.
            int endIndexExcl = turnStartIndices[turnIndex + 1];
            int range = endIndexExcl - startIndex;
            
            return commands.GetRange(startIndex, range);
        }

        public void Reset()
        {
            commands = new List<IPlayerCommand>();
            turnStartIndices = new List<int>();
            turnStartIndices.Add(0);
        }

        public List<IPlayerCommand> GetAllTurnCommands()
        {
            // Returns a copy so callers cannot change the stored list.
            return new List<IPlayerCommand>(commands);
        }

        public void RemoveCommand(IPlayerCommand playerCommand)
        {
            // Removes only the first match, then rebuilds every start index because later
            // positions shift.
            commands.Remove(playerCommand);
            RecalcIndices();
        }

        public T Serialize<T>(IPlayerCommandSerializer<T> serializer)
        {
            return serializer.SerializeCommandList(commands);
        }

        public void Deserialize<T>(IPlayerCommandDeserializer<T> deserializer, T serializedData)
        {
            commands = deserializer.DeserializeCommandList(serializedData);
            RecalcIndices();
        }

        private void RecalcIndices()
        {
            turnStartIndices = new List<int>();
            turnStartIndices.Add(0);
            
            for (int i = 0; i < commands.Count; i++)
            {
                IPlayerCommand command = commands[i];
                if (command is EndTurnPlayerCommand)
                {
                    turnStartIndices.Add(i + 1);
                }    
            }
        }
    }
}

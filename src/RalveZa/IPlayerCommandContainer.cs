/*
 * Stores player commands by turn, serializing and deserializing them through a serializer or
 * deserializer of the same data type T.
 */
using System.Collections.Generic;

namespace RalveZa
{
	public interface IPlayerCommandContainer
	{
		int totalTurns { get; }

		void AddCommand(IPlayerCommand command);

		void RemoveCommand(IPlayerCommand playerCommand);

		T Serialize<T>(IPlayerCommandSerializer<T> serializer);
		void Deserialize<T>(IPlayerCommandDeserializer<T> deserializer, T data);

		List<IPlayerCommand> GetTurnCommands(int turnIndex);
		void Reset();

		List<IPlayerCommand> GetAllTurnCommands();
	}
}

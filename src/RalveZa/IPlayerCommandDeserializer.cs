/*
 * Rebuilds commands from serialized T, or one command from a string.
 */
using System.Collections.Generic;

namespace RalveZa
{
	public interface IPlayerCommandDeserializer<T>
	{
		List<IPlayerCommand> DeserializeCommandList(T serializedCommandList);
		IPlayerCommand DeserializeCommand(string serializedCommand);
	}
}

/*
 * Turns a command list or one command into data of type T.
 */
using System.Collections.Generic;

namespace RalveZa
{
	public interface IPlayerCommandSerializer<T>
	{
		T SerializeCommandList(List<IPlayerCommand> commandList);
		T SerializeCommand(IPlayerCommand serializedCommand);
	}
}

// Replaces StrangeIoC (a small working stand-in, not the library): an error of the command extension.
using System;
using strange.extensions.command.api;

namespace strange.extensions.command.impl
{
	public class CommandException : Exception
	{
		public CommandExceptionType type { get; private set; }

		public CommandException(string message, CommandExceptionType exceptionType) : base(message)
		{
			type = exceptionType;
		}
	}
}

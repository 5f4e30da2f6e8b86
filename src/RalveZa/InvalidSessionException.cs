/*
 * Exception type with a parameterless and a message-only constructor.
 */
using System;

namespace RalveZa
{
	public class InvalidSessionException : Exception
	{
		public InvalidSessionException()
		{
		}

		public InvalidSessionException(string message)
			: base(message)
		{
		}
	}
}

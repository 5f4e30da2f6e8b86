// Replaces StrangeIoC (a small working stand-in, not the library): a command run by a command binder.
namespace strange.extensions.command.api
{
	public interface ICommand
	{
		void Execute();

		/// <summary>Keeps the command alive after Execute returns, until Release.</summary>
		void Retain();

		void Release();

		/// <summary>Stops the sequence the command runs in.</summary>
		void Fail();

		void Cancel();

		/// <summary>Readies a pooled command for its next use.</summary>
		void Restore();

		bool retain { get; }

		bool cancelled { get; set; }

		bool IsClean { get; set; }

		/// <summary>The values the command was triggered with.</summary>
		object data { get; set; }

		/// <summary>The command's position in a sequence binding.</summary>
		int sequenceId { get; set; }
	}
}

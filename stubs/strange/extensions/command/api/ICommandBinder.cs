// Replaces StrangeIoC (a small working stand-in, not the library): binds triggers (signals) to commands and runs them.
namespace strange.extensions.command.api
{
	public interface ICommandBinder
	{
		ICommandBinding Bind<T>();

		/// <summary>A command is done: the next one of its sequence runs.</summary>
		void ReleaseCommand(ICommand command);

		/// <summary>Stops a command's sequence; no later command of it runs.</summary>
		void Stop(ICommand command);
	}

	public interface ICommandBinding
	{
		ICommandBinding To<T>();

		/// <summary>Each command runs after the one before it is released.</summary>
		ICommandBinding InSequence();

		/// <summary>Released commands are kept and reused.</summary>
		ICommandBinding Pooled();

		/// <summary>The binding is dropped after its first run.</summary>
		ICommandBinding Once();
	}
}

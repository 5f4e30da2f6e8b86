// Replaces StrangeIoC (a small working stand-in, not the library): the base of the game's commands. A command is
// done when Execute returns, unless it is retained: then when it is released.
using strange.extensions.command.api;
using strange.extensions.injector.api;

namespace strange.extensions.command.impl
{
	public class Command : ICommand
	{
		[Inject] public ICommandBinder commandBinder { get; set; }
		[Inject] public IInjectionBinder injectionBinder { get; set; }

		public object data { get; set; }
		public bool cancelled { get; set; }
		public bool IsClean { get; set; }
		public int sequenceId { get; set; }
		public bool retain { get; set; }

		public virtual void Execute()
		{
			throw new CommandException("You must override the Execute method in every Command", CommandExceptionType.EXECUTE_OVERRIDE);
		}

		public virtual void Retain() { retain = true; }

		/// <summary>Tells the binder the command is done (the next of its sequence runs).</summary>
		public virtual void Release()
		{
			retain = false;
			if (commandBinder != null) commandBinder.ReleaseCommand(this);
		}

		/// <summary>Stops the sequence this command runs in.</summary>
		public virtual void Fail()
		{
			if (commandBinder != null) commandBinder.Stop(this);
		}

		public void Cancel() { cancelled = true; }

		/// <summary>Clears the injected members of a pooled command, before its next use.</summary>
		public virtual void Restore()
		{
			injectionBinder.injector.Uninject(this);
			IsClean = true;
		}
	}
}

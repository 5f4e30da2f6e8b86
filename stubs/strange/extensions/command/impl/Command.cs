// Stand-in for StrangeIoC (not the library): the base of the game's commands.
using strange.extensions.command.api;
using strange.extensions.injector.api;

namespace strange.extensions.command.impl
{
	public class Command : ICommand
	{
		[Inject]
		public ICommandBinder commandBinder { get; set; }

		[Inject]
		public IInjectionBinder injectionBinder { get; set; }

		public object data { get; set; }

		public bool cancelled { get; set; }

		public bool IsClean { get; set; }

		public int sequenceId { get; set; }

		public bool retain { get; set; }

		public virtual void Execute()
		{
			throw new CommandException("You must override the Execute method in every Command", CommandExceptionType.EXECUTE_OVERRIDE);
		}

		public virtual void Retain()
		{
			retain = true;
		}

		public virtual void Release()
		{
			retain = false;
			if (commandBinder != null)
			{
				commandBinder.ReleaseCommand(this);
			}
		}

		public virtual void Fail()
		{
			if (commandBinder != null)
			{
				commandBinder.Stop(this);
			}
		}

		public void Cancel()
		{
			cancelled = true;
		}

		public virtual void Restore()
		{
			injectionBinder.injector.Uninject(this);
			IsClean = true;
		}
	}
}

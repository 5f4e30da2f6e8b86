// Replaces StrangeIoC (a small working stand-in, not the library): runs the commands bound to a trigger, each built
// and injected with the trigger's values by type. In a sequence the next command runs when
// the one before it is released, and Fail stops it; a retained command stays active until it
// is released. Commands of a pooled binding are restored and kept for reuse once released.
using System;
using System.Collections.Generic;
using strange.extensions.command.api;
using strange.extensions.injector.api;

namespace strange.extensions.command.impl
{
	public class CommandBinder : ICommandBinder
	{
		[Inject]
		public IInjectionBinder injectionBinder { get; set; }

		protected bool usePooling = true;

		protected HashSet<ICommand> activeCommands = new HashSet<ICommand>();

		protected Dictionary<ICommand, ICommandBinding> activeSequences = new Dictionary<ICommand, ICommandBinding>();

		private readonly Dictionary<object, CommandBinding> bindings = new Dictionary<object, CommandBinding>();
		private readonly Dictionary<ICommand, CommandBinding> pooledCommands = new Dictionary<ICommand, CommandBinding>();
		private readonly Dictionary<Type, Stack<ICommand>> pools = new Dictionary<Type, Stack<ICommand>>();

		public virtual ICommandBinding Bind<T>()
		{
			return Bind(typeof(T));
		}

		protected CommandBinding Bind(object key)
		{
			var binding = new CommandBinding(key);
			bindings[key] = binding;
			return binding;
		}

		/// <summary>Runs the commands bound to key; data holds the trigger's values.</summary>
		protected void ReactTo(object key, object data)
		{
			CommandBinding binding;
			if (!bindings.TryGetValue(key, out binding))
			{
				return;
			}
			if (binding.isOnce)
			{
				bindings.Remove(key);
			}
			if (binding.isSequence)
			{
				next(binding, data, 0);
				return;
			}
			foreach (Type type in binding.commands.ToArray())
			{
				ICommand command = createCommand(binding, type, data);
				activeCommands.Add(command);
				execute(command);
			}
		}

		/// <summary>Runs command number depth of a sequence binding.</summary>
		protected void next(ICommandBinding binding, object data, int depth)
		{
			var sequence = (CommandBinding)binding;
			if (depth >= sequence.commands.Count)
			{
				return;
			}
			ICommand command = createCommand(sequence, sequence.commands[depth], data);
			command.sequenceId = depth;
			activeSequences[command] = sequence;
			execute(command);
		}

		/// <summary>A new command of this type, injected.</summary>
		protected virtual ICommand getCommand(Type type)
		{
			if (!typeof(ICommand).IsAssignableFrom(type))
			{
				throw new CommandException(type + " is not a command", CommandExceptionType.BAD_CONSTRUCTOR);
			}
			object command = ((InjectionBinder)injectionBinder).Construct(type);
			return (ICommand)injectionBinder.injector.Inject(command);
		}

		public virtual void ReleaseCommand(ICommand command)
		{
			if (command.retain)
			{
				return;
			}
			ICommandBinding sequence;
			if (activeCommands.Remove(command))
			{
				returnToPool(command);
			}
			else if (activeSequences.TryGetValue(command, out sequence))
			{
				activeSequences.Remove(command);
				object data = command.data;
				int depth = command.sequenceId + 1;
				returnToPool(command);
				next(sequence, data, depth);
			}
		}

		public virtual void Stop(ICommand command)
		{
			if (activeSequences.Remove(command) | activeCommands.Remove(command))
			{
				returnToPool(command);
			}
		}

		private ICommand createCommand(CommandBinding binding, Type type, object data)
		{
			var values = data as object[] ?? new object[0];
			ICommand command = ((InjectionBinder)injectionBinder).WithValues(binding.valueTypes, values, () =>
			{
				Stack<ICommand> pool;
				if (binding.isPooled && usePooling && pools.TryGetValue(type, out pool) && pool.Count > 0)
				{
					ICommand reused = pool.Pop();
					injectionBinder.injector.Inject(reused);
					return reused;
				}
				return getCommand(type);
			});
			command.data = data;
			command.IsClean = false;
			if (binding.isPooled && usePooling)
			{
				pooledCommands[command] = binding;
			}
			return command;
		}

		private void execute(ICommand command)
		{
			command.Execute();
			if (!command.retain)
			{
				ReleaseCommand(command);
			}
		}

		private void returnToPool(ICommand command)
		{
			if (!pooledCommands.Remove(command))
			{
				return;
			}
			command.Restore();
			Stack<ICommand> pool;
			if (!pools.TryGetValue(command.GetType(), out pool))
			{
				pools[command.GetType()] = pool = new Stack<ICommand>();
			}
			pool.Push(command);
		}
	}
}

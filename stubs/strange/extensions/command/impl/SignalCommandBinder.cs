// Replaces StrangeIoC (a small working stand-in, not the library): a command binder whose triggers are signals. The
// bound signal becomes one instance for the context, and each Dispatch runs its commands with
// the dispatched values injected by the signal's types.
using System.Collections.Generic;
using strange.extensions.command.api;
using strange.extensions.signal.impl;

namespace strange.extensions.command.impl
{
	public class SignalCommandBinder : CommandBinder
	{
		private readonly HashSet<BaseSignal> heard = new HashSet<BaseSignal>();

		public override ICommandBinding Bind<T>()
		{
			if (injectionBinder.GetBinding<T>() == null)
			{
				injectionBinder.Bind<T>().ToSingleton();
			}
			var signal = (BaseSignal)(object)injectionBinder.GetInstance<T>();
			if (heard.Add(signal))
			{
				signal.dispatched += (args) => ReactTo(typeof(T), args);
			}
			CommandBinding binding = Bind(typeof(T));
			binding.valueTypes = signal.GetTypes();
			return binding;
		}
	}
}

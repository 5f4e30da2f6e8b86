// Replaces StrangeIoC (a small working stand-in, not the library): what every signal does. Listeners run in the
// order they were added (a listener is added once: adding it again does nothing), then those added once, which
// are dropped as they run.
using System;
using strange.extensions.signal.api;

namespace strange.extensions.signal.impl
{
	public abstract class BaseSignal : IBaseSignal
	{
		private Delegate listeners;
		private Delegate onceListeners;

		/// <summary>Heard after the listeners, with the dispatched values (a command binder's hook).</summary>
		internal event Action<object[]> dispatched;

		public void RemoveAllListeners()
		{
			listeners = null;
			onceListeners = null;
		}

		void IBaseSignal.Dispatch(params object[] args)
		{
			Send(args);
		}

		/// <summary>The types of the values this signal dispatches.</summary>
		internal Type[] GetTypes()
		{
			for (Type type = GetType(); type != null; type = type.BaseType)
			{
				if (type.IsGenericType && type.Namespace == typeof(BaseSignal).Namespace)
				{
					return type.GetGenericArguments();
				}
			}
			return Type.EmptyTypes;
		}

		protected void Add(Delegate listener)
		{
			listeners = AddUnique(listeners, listener);
		}

		protected void AddOnceListener(Delegate listener)
		{
			onceListeners = AddUnique(onceListeners, listener);
		}

		static Delegate AddUnique(Delegate list, Delegate listener)
		{
			return list != null && Array.IndexOf(list.GetInvocationList(), listener) >= 0 ? list : Delegate.Combine(list, listener);
		}

		protected void Remove(Delegate listener)
		{
			listeners = Delegate.Remove(listeners, listener);
			onceListeners = Delegate.Remove(onceListeners, listener);
		}

		protected void Send(object[] args)
		{
			Delegate all = listeners;
			Delegate once = onceListeners;
			onceListeners = null;
			if (all != null)
			{
				Invoke(all, args);
			}
			if (once != null)
			{
				Invoke(once, args);
			}
			if (dispatched != null)
			{
				dispatched(args);
			}
		}

		/// <summary>Calls listener with the values in args.</summary>
		protected abstract void Invoke(Delegate listener, object[] args);

		protected static T Arg<T>(object[] args, int index)
		{
			return args != null && index < args.Length && args[index] != null ? (T)args[index] : default(T);
		}
	}
}

// Replaces StrangeIoC (a small working stand-in, not the library): signals of no to four typed values.
using System;

namespace strange.extensions.signal.impl
{
	public class Signal : BaseSignal
	{
		public void AddListener(Action callback) { Add(callback); }
		public void AddOnce(Action callback) { AddOnceListener(callback); }
		public void RemoveListener(Action callback) { Remove(callback); }
		public void Dispatch() { Send(new object[0]); }

		protected override void Invoke(Delegate listener, object[] args)
		{
			((Action)listener)();
		}
	}

	public class Signal<T> : BaseSignal
	{
		public void AddListener(Action<T> callback) { Add(callback); }
		public void AddOnce(Action<T> callback) { AddOnceListener(callback); }
		public void RemoveListener(Action<T> callback) { Remove(callback); }
		public void Dispatch(T value) { Send(new object[] { value }); }

		protected override void Invoke(Delegate listener, object[] args)
		{
			((Action<T>)listener)(Arg<T>(args, 0));
		}
	}

	public class Signal<T, U> : BaseSignal
	{
		public void AddListener(Action<T, U> callback) { Add(callback); }
		public void AddOnce(Action<T, U> callback) { AddOnceListener(callback); }
		public void RemoveListener(Action<T, U> callback) { Remove(callback); }
		public void Dispatch(T value1, U value2) { Send(new object[] { value1, value2 }); }

		protected override void Invoke(Delegate listener, object[] args)
		{
			((Action<T, U>)listener)(Arg<T>(args, 0), Arg<U>(args, 1));
		}
	}

	public class Signal<T, U, V> : BaseSignal
	{
		public void AddListener(Action<T, U, V> callback) { Add(callback); }
		public void AddOnce(Action<T, U, V> callback) { AddOnceListener(callback); }
		public void RemoveListener(Action<T, U, V> callback) { Remove(callback); }
		public void Dispatch(T value1, U value2, V value3) { Send(new object[] { value1, value2, value3 }); }

		protected override void Invoke(Delegate listener, object[] args)
		{
			((Action<T, U, V>)listener)(Arg<T>(args, 0), Arg<U>(args, 1), Arg<V>(args, 2));
		}
	}

	public class Signal<T, U, V, W> : BaseSignal
	{
		public void AddListener(Action<T, U, V, W> callback) { Add(callback); }
		public void AddOnce(Action<T, U, V, W> callback) { AddOnceListener(callback); }
		public void RemoveListener(Action<T, U, V, W> callback) { Remove(callback); }
		public void Dispatch(T value1, U value2, V value3, W value4) { Send(new object[] { value1, value2, value3, value4 }); }

		protected override void Invoke(Delegate listener, object[] args)
		{
			((Action<T, U, V, W>)listener)(Arg<T>(args, 0), Arg<U>(args, 1), Arg<V>(args, 2), Arg<W>(args, 3));
		}
	}
}

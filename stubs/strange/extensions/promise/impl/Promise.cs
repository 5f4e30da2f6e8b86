// Replaces StrangeIoC (a small working stand-in, not the library): promises of no, one or two values.
using System;

namespace strange.extensions.promise.impl
{
	public class Promise : BasePromise
	{
		public Promise Then(Action callback) { AddThen(callback); return this; }
		public Promise Fail(Action<Exception> callback) { AddFail(callback); return this; }
		public void Dispatch() { Resolve(new object[0]); }

		protected override void Invoke(Delegate callback, object[] values)
		{
			((Action)callback)();
		}
	}

	public class Promise<T> : BasePromise
	{
		public Promise<T> Then(Action<T> callback) { AddThen(callback); return this; }
		public Promise<T> Fail(Action<Exception> callback) { AddFail(callback); return this; }
		public void RemoveListener(Action<T> callback) { RemoveThen(callback); }
		public void Dispatch(T value) { Resolve(new object[] { value }); }

		protected override void Invoke(Delegate callback, object[] values)
		{
			((Action<T>)callback)((T)values[0]);
		}
	}

	public class Promise<T, U> : BasePromise
	{
		public Promise<T, U> Then(Action<T, U> callback) { AddThen(callback); return this; }
		public Promise<T, U> Fail(Action<Exception> callback) { AddFail(callback); return this; }
		public void Dispatch(T value1, U value2) { Resolve(new object[] { value1, value2 }); }

		protected override void Invoke(Delegate callback, object[] values)
		{
			((Action<T, U>)callback)((T)values[0], (U)values[1]);
		}
	}
}

// Replaces StrangeIoC (a small working stand-in, not the library): what every promise does. A promise is pending
// until it is dispatched (its Then callbacks run with the values) or fails (its Fail
// callbacks run with the exception); a callback added after that runs at once.
using System;
using strange.extensions.promise.api;

namespace strange.extensions.promise.impl
{
	public abstract class BasePromise : IPromise
	{
		public enum PromiseState
		{
			Pending,
			Resolved,
			Failed
		}

		private Delegate thens;
		private Action<Exception> fails;
		private object[] values;
		private Exception exception;

		public PromiseState State { get; private set; }

		public void ReportFail(Exception exception)
		{
			if (State != PromiseState.Pending)
			{
				return;
			}
			State = PromiseState.Failed;
			this.exception = exception;
			Action<Exception> callbacks = fails;
			thens = null;
			fails = null;
			if (callbacks != null)
			{
				callbacks(exception);
			}
		}

		protected void AddThen(Delegate callback)
		{
			if (State == PromiseState.Resolved)
			{
				Invoke(callback, values);
			}
			else if (State == PromiseState.Pending)
			{
				thens = Delegate.Combine(thens, callback);
			}
		}

		protected void RemoveThen(Delegate callback)
		{
			thens = Delegate.Remove(thens, callback);
		}

		protected void AddFail(Action<Exception> callback)
		{
			if (State == PromiseState.Failed)
			{
				callback(exception);
			}
			else if (State == PromiseState.Pending)
			{
				fails += callback;
			}
		}

		protected void Resolve(object[] values)
		{
			if (State != PromiseState.Pending)
			{
				return;
			}
			State = PromiseState.Resolved;
			this.values = values;
			Delegate callbacks = thens;
			thens = null;
			fails = null;
			if (callbacks != null)
			{
				Invoke(callbacks, values);
			}
		}

		/// <summary>Calls callback with the values.</summary>
		protected abstract void Invoke(Delegate callback, object[] values);
	}
}

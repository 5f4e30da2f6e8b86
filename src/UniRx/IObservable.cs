/*
 * Rx stream contracts: observers get OnNext values, then at most one OnError or OnCompleted; the
 * extra interfaces add a thread check, Connect and a group key.
 */
using System;

namespace UniRx
{
	public interface IObservable<T>
	{
		IDisposable Subscribe(IObserver<T> observer);
	}

	public interface IObserver<T>
	{
		void OnCompleted();
		void OnError(Exception error);
		void OnNext(T value);
	}

	public interface IOptimizedObservable<T> : IObservable<T>
	{
		bool IsRequiredSubscribeOnCurrentThread();
	}

	public interface IConnectableObservable<T> : IObservable<T>
	{
		IDisposable Connect();
	}

	public interface IGroupedObservable<TKey, TElement> : IObservable<TElement>
	{
		TKey Key { get; }
	}
}

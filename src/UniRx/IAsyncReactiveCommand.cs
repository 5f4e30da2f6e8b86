/*
 * Command with a reactive CanExecute flag whose handlers return IObservable<Unit> work.
 */
using System;

namespace UniRx
{
	public interface IAsyncReactiveCommand<T>
	{
		IReadOnlyReactiveProperty<bool> CanExecute { get; }
		IDisposable Execute(T parameter);
		IDisposable Subscribe(Func<T, IObservable<Unit>> asyncAction);
	}
}

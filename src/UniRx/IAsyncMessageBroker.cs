/*
 * Publish and subscribe by message type T, with IObservable<Unit> completions.
 */
using System;

namespace UniRx
{
	public interface IAsyncMessagePublisher
	{
		IObservable<Unit> PublishAsync<T>(T message);
	}

	public interface IAsyncMessageReceiver
	{
		IDisposable Subscribe<T>(Func<T, IObservable<Unit>> asyncMessageReceiver);
	}
}

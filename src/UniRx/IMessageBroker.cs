/*
 * Synchronous publish and receive of messages by type T.
 */
namespace UniRx
{
	public interface IMessagePublisher
	{
		void Publish<T>(T message);
	}

	public interface IMessageReceiver
	{
		IObservable<T> Receive<T>();
	}
}

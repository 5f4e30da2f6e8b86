/*
 * Pairs an event sender with its event arguments.
 */
namespace UniRx
{
	public interface IEventPattern<TSender, TEventArgs>
	{
		TSender Sender { get; }
		TEventArgs EventArgs { get; }
	}
}

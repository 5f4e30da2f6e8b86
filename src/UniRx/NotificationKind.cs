/*
 * The three Rx notification kinds: value, error, completion.
 */
namespace UniRx
{
	public enum NotificationKind
	{
		OnNext,
		OnError,
		OnCompleted
	}
}

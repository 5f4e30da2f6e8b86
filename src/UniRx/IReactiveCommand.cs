/*
 * Observable command with a reactive CanExecute; Execute returns a bool.
 */
namespace UniRx
{
	public interface IReactiveCommand<T> : IObservable<T>
	{
		IReadOnlyReactiveProperty<bool> CanExecute { get; }
		bool Execute(T parameter);
	}
}

/*
 * Receives progress reports of type T through Report.
 */
namespace UniRx
{
	public interface IProgress<T>
	{
		void Report(T value);
	}
}

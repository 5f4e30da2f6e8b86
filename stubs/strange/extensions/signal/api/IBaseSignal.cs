// Replaces StrangeIoC (a small working stand-in, not the library): a signal seen without its value types.
namespace strange.extensions.signal.api
{
	public interface IBaseSignal
	{
		/// <summary>Dispatches these values (as many as the signal's types).</summary>
		void Dispatch(params object[] args);
	}
}

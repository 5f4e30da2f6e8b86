/*
 * Base class for strange commands that report an asynchronous outcome. Subclasses call Success,
 * Fail or Timeout, and each one dispatches the matching signal on the injected AsyncSignals, or
 * does nothing when none was injected.
 */
using strange.extensions.command.impl;

namespace RalveZa {
	public class AsyncCommand<TDataType> : Command where TDataType: class {
		public AsyncCommand ()
		{
		}
		[Inject]
		public AsyncSignals<TDataType> asyncSignals {get;set;}

		protected void Success(TDataType data = null) {
			if (asyncSignals != null) {
				asyncSignals.successSignal.Dispatch (data);
			}
        }

		protected void Fail(string error = null, TDataType data = null) {
			if (asyncSignals != null) {
				asyncSignals.failSignal.Dispatch (error, data);
			}
        }

		protected void Timeout(string error = null, TDataType data = null) {
			if (asyncSignals != null) {
				asyncSignals.timeoutSignal.Dispatch (error, data);
			}
        }
	}
}

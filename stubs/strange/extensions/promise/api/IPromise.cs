// Replaces StrangeIoC (a small working stand-in, not the library): a promise seen without its value types.
using System;

namespace strange.extensions.promise.api
{
	public interface IPromise
	{
		/// <summary>Fails the promise: its Fail callbacks run, its Then callbacks never will.</summary>
		void ReportFail(Exception exception);
	}
}

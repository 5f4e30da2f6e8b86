/*
 * IDisposable that also reports whether it was already disposed.
 */
using System;

namespace UniRx
{
	public interface ICancelable : IDisposable
	{
		bool IsDisposed { get; }
	}
}

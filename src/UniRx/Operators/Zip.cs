/*
 * Zip result delegates for three or four inputs, and index-based dequeue, failure and completion
 * callbacks.
 */
using System;

namespace UniRx.Operators
{
	public delegate TR ZipFunc<T1, T2, T3, TR>(T1 arg1, T2 arg2, T3 arg3);
	public delegate TR ZipFunc<T1, T2, T3, T4, TR>(T1 arg1, T2 arg2, T3 arg3, T4 arg4);

	internal interface IZipObservable
	{
		void Dequeue(int index);
		void Fail(Exception error);
		void Done(int index);
	}
}

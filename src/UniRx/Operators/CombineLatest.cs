/*
 * Delegates combining three or four latest values, and index-based publish, fail and done
 * callbacks for CombineLatest sources.
 */
using System;

namespace UniRx.Operators
{
	public delegate TR CombineLatestFunc<T1, T2, T3, TR>(T1 arg1, T2 arg2, T3 arg3);
	public delegate TR CombineLatestFunc<T1, T2, T3, T4, TR>(T1 arg1, T2 arg2, T3 arg3, T4 arg4);

	internal interface ICombineLatestObservable
	{
		void Publish(int index);
		void Fail(Exception error);
		void Done(int index);
	}
}

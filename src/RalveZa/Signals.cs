/*
 * Request signals take an AsyncSignals bundle as their last argument, with zero to three leading
 * arguments, so the receiver can answer later through one of three outcome signals. Success
 * carries only the result. Fail and timeout carry a string first and then the data.
 */
using System;
using strange.extensions.signal.impl;

namespace RalveZa
{
	public class AsyncFailSignal<TDataType> : Signal<String, TDataType> 
	{
	}

	public class AsyncSignal<R> : Signal<AsyncSignals<R>> 
	{}

	public class AsyncSignal<T, R> : Signal<T, AsyncSignals<R>> 
	{}

	public class AsyncSignal<T, U, R> : Signal<T, U, AsyncSignals<R>> 
	{}

	public class AsyncSignal<T, U, V, R> : Signal<T, U, V, AsyncSignals<R>> 
	{}

	public class AsyncSignals<TDataType>  
	{		
		/// <summary>
		/// Each bundle builds its own three signals, so listeners added to one request's bundle
		/// hear only that request.
		/// </summary>
		public AsyncSignals ()
		{
			_successSignal = new AsyncSuccessSignal<TDataType>();
			_failSignal = new AsyncFailSignal<TDataType>();
			_timeoutSignal = new AsyncTimeoutSignal<TDataType>();
		}

		AsyncSuccessSignal<TDataType> _successSignal;
		public AsyncSuccessSignal<TDataType> successSignal
		{ get{ return _successSignal; } }

		AsyncFailSignal<TDataType> _failSignal;
		public AsyncFailSignal<TDataType> failSignal
		{ get{ return _failSignal; } }

		AsyncTimeoutSignal<TDataType> _timeoutSignal;
		public AsyncTimeoutSignal<TDataType> timeoutSignal
		{ get{ return _timeoutSignal; } }
	}

	public class AsyncSuccessSignal<TDataType> : Signal<TDataType> 
	{
	}

	public class AsyncTimeoutSignal<TDataType> : Signal<String, TDataType> 
	{
	}
}

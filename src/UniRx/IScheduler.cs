/*
 * Schedule an action with or without a delay, returning an IDisposable; the optional interfaces
 * add long-running, periodic and queued scheduling with state.
 */
using System;

namespace UniRx
{
	public interface IScheduler
	{
		DateTimeOffset Now { get; }
		IDisposable Schedule(Action action);
		IDisposable Schedule(TimeSpan dueTime, Action action);
	}

	public interface ISchedulerLongRunning
	{
		IDisposable ScheduleLongRunning(Action<ICancelable> action);
	}

	public interface ISchedulerPeriodic
	{
		IDisposable SchedulePeriodic(TimeSpan period, Action action);
	}

	public interface ISchedulerQueueing
	{
		void ScheduleQueueing<T>(ICancelable cancel, T state, Action<T> action);
	}
}

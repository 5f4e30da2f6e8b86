/*
 * Defines reading, setting and syncing server time, either as epoch-based long values or as a
 * DateTime.
 */
using System;
using System.Collections.Generic;

namespace RalveZa
{
	public interface IServerTimeService
	{
        long GetServerTimeSinceEpoch();
        void SetServerTime( long serverTimeSinceEpochMs );
        DateTime GetServerTime();
		void SyncServerTime( DateTime startTime, DateTime endTime, List<ItemVO> items );
	}
}

/*
 * Tracks string lock ids held on a match scene. isLockClear is true only when no ids remain, and
 * once isMatchSceneQueuedForUnload is set, no new locks are accepted.
 */
using System;
using System.Collections.Generic;
namespace RalveZa
{
	public class MatchSceneLock : IMatchSceneLock
	{
		private List<string> locks;

		public bool isMatchSceneQueuedForUnload
		{
			get;
			set;
		}

		public bool isLockClear
		{
			get
			{
				return locks.Count == 0;
			}
		}

		public MatchSceneLock()
		{
			locks = new List<string>();
		}

		public bool AddLockId(string id)
		{
			if (isMatchSceneQueuedForUnload)
			{
				return false;
			}
			// A duplicate id is rejected and logged as an error.
			if (locks.Contains(id))
			{
				Logger.Error((object)("Lock with given ID already exists: " + id));
				return false;
			}
			locks.Add(id);
			return true;
		}

		public void CleanLock(string id)
		{
			if (locks.Contains(id))
			{
				locks.Remove(id);
			}
		}
	}
}

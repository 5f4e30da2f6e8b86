/*
 * Feature lock contract: retrieves unlocks, gives each lock's FeatureLockState, lists units ready
 * to unlock, and acknowledges unlocks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa
{
		public interface IFeatureLockingService
		{
				void RetrieveUnlocks();

				void AcknowledgeUnlock(string lockId, Action<bool> onComplete = null);

				FeatureLockState FeatureLockStateForId(string lockId);

				List<string> UnitReadyToUnlock();

				bool IsUnlockedAndAcknowledged(string lockId);

				bool IsUnlocked(string lockId);
		}
}

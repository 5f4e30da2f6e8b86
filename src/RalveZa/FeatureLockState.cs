/*
 * The states a feature lock can hold, as IFeatureLockingService.FeatureLockStateForId returns
 * them.
 */
namespace RalveZa
{
		public enum FeatureLockState
		{
				Acknowledged,
				Locked,
				ReadyToUnlock,
				Unlocked,
		}
}

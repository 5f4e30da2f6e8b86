/*
 * Reward kinds for the reward window; DEFAULT is 0, the rest follow.
 */
namespace RalveZa
{
	public enum RewardWindowRewardType
	{
		DEFAULT = 0,
		FEATURE,
		CURRENCY_SOFT,
		CURRENCY_HARD,
		UNIT,
		CEOBAY,
		CORPLEVEL,
		MAPUNLOCK,
		SUPERPOWER,
		GACHA
	}
}

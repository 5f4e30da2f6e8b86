/*
 * Upgrade availability: AVAILABLE, or one of five reasons it is unavailable.
 */
namespace RalveZa
{
	public enum UpgradeAvailabityStatus 
	{
		AVAILABLE,
		UNAVAILABLE_COST,
		UNAVAILABLE_CORP_LEVEL,
		UNAVAILABLE_UNIT_MAXLEVEL,
		UNAVAILABLE_UPGRADE_INPROGRESS,
		UNAVAILABLE_LOCKED
	}
}

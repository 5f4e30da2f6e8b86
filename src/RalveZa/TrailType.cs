/*
 * Trail kinds: Generic at zero, then currency, points, funds and XP.
 */
namespace RalveZa
{
	public enum TrailType
	{
		Generic = 0,
		SoftCurrency,
		HardCurrency,
		Points,
		Funds,
		XP
	}
}

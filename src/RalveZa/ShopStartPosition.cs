/*
 * Sections a shop may open on, with NONE as the zero default.
 */
namespace RalveZa
{
	public enum ShopStartPosition 
	{
		NONE,
		GACHA,
		CURRENCY_SOFT,
		CURRENCY_HARD,
		FEATURED
	}
}

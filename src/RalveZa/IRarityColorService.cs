/*
 * Defines a lookup of rarity color data by rarity name.
 */
namespace RalveZa
{
	public interface IRarityColorService
	{
		RarityVO GetRarityColors (string rarity);
	}
}

/*
 * Adds a locale string to the fields of ManifestFileVO.
 */
using RalveZa.BattleCore;
namespace RalveZa
{
	public class LocalizationManifestFileVO : ManifestFileVO
	{
		public string locale;
	}
}

/*
 * Tag ids naming lockable features, held in static string fields that are not readonly.
 */
namespace RalveZa
{
	public class FeatureLockConstants
	{
		public static string FEATURE_GARAGE = "feature_garage";
		public static string FEATURE_SUPERPOWERS = "feature_superpowers";
		public static string FEATURE_PVP_RANDOM = "feature_pvp_random";
	}
}

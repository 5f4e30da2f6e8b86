/*
 * Plain data record pairing an achievement id with an integer total.
 */
namespace RalveZa
{
	public class AchievementResponseVO
	{
		public string achievement_id;

		public int total;
	}
}

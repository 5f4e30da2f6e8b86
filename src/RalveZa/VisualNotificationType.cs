/*
 * Notification categories: general, quest, achievement and match.
 */
namespace RalveZa
{
	public enum VisualNotificationType
	{
		General,
		Quest,
		Achievement,
		Match
	}
}

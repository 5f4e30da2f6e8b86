/*
 * Row animation styles for a table view; Fade is 0 and the others follow in order.
 */
namespace RalveZa
{
	public enum TableViewRowAnimation
	{
		TableViewRowAnimationFade = 0,
		TableViewRowAnimationRight,
		TableViewRowAnimationLeft,
		TableViewRowAnimationTop,
		TableViewRowAnimationBottom,
		TableViewRowAnimationNone,
		TableViewRowAnimationMiddle
	}
}

/*
 * Where a table view scroll lands: none, top, middle or bottom.
 */
namespace RalveZa
{
	public enum TableViewScrollPosition
	{
		TableViewScrollPositionNone,
		TableViewScrollPositionTop,
		TableViewScrollPositionMiddle,
		TableViewScrollPositionBottom
	}
}

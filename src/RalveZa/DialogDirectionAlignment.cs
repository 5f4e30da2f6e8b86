using UnityEngine;

namespace RalveZa
{
/// <summary>
/// DialogDirectionAlignment enum defines the direction of which dialog stacks on top of other dialogs
/// </summary>
public enum DialogDirectionAlignment {
	/// <summary>
	/// Stacks the dialog vertically
	/// </summary>
	Vertical,
	/// <summary>
	/// Stacks the dialog horizontally.
	/// </summary>
	Horizontal
}

/// <summary>
/// The horizontal placement of a dialog.
/// </summary>
public enum DialogHorizontalAlignment {
	Right,
	Left,
	Center
}

/// <summary>
/// The vertical placement of a dialog.
/// </summary>
public enum DialogVerticalAlignment {
	Top,
	Bottom,
	Center
}
}

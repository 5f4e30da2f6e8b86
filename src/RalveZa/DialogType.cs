using UnityEngine;

namespace RalveZa
{
/// <summary>
/// DialogType enum provides supported type of dialog
/// </summary>
public enum DialogType {
	/// <summary>
	/// Dialog containing a continue button only
	/// </summary>
	Ok,
	/// <summary>
	/// Dialog containing yes and no buttons.
	/// </summary>
	YesNo,
}
}

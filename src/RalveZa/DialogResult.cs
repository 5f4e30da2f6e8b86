using UnityEngine;

namespace RalveZa
{
/// <summary>
/// DialogResult enum contains the result of the dialog response from the user.
/// </summary>
public enum DialogResult {
	/// <summary>
	/// Ok answers a DialogType.Ok dialog, while Yes and No answer a YesNo dialog.
	/// </summary>
	Ok,
	Yes,
	No
}
}

using strange.extensions.mediation.impl;

namespace RalveZa
{
	/// <summary>
	/// The graphics panel of the settings: one checkbox for each graphics option, and the backdrop
	/// and button that dismiss it (GameSettingsMediator).
	/// </summary>
	public class MatchGraphicsSettingsView : View
	{
		public UIToggle simpleGraphicsCheckbox;
		public UIToggle batterySaveCheckbox;
		public UIToggle lowResCheckbox;

		public InputDetectable dismissInputDetectable;
		public InputDetectable dismissButtonInputDetectable;
	}
}

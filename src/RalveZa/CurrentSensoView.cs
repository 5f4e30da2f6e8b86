using strange.extensions.mediation.impl;

namespace RalveZa
{
	/// <summary>
	/// The player's current unit on the home screen; a tap on it opens the garage
	/// (CurrentSensoMediator).
	/// </summary>
	public class CurrentSensoView : View
	{
		public InputDetectable inputDetectable;
	}
}

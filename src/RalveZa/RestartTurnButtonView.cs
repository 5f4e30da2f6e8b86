/*
 * Exposes the input detectable whose click opens the restart-turn confirmation dialog.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	public class RestartTurnButtonView : View
	{
		public InputDetectable inputDetectable;
	}
}

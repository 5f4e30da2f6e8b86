/*
 * Holds references to an input detectable and a button, with no behavior.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	public class MuteEmoteButtonView : View
	{
		public InputDetectable inputDetectable;
		public BasicButtonView basicButton;
	}
}

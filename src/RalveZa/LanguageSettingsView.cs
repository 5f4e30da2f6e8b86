/*
 * Holds the inspector-assigned references used by LanguageSettingsMediator: an input and a toggle
 * for each of five languages, two dismiss inputs, the fader and wait indicator shown during a
 * switch, and the switch time in seconds.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
	public class LanguageSettingsView : View
	{
		public InputDetectable englishInputDetectable;
		public InputDetectable frenchInputDetectable;
		public InputDetectable italianInputDetectable;
		public InputDetectable germanInputDetectable;
		public InputDetectable spanishInputDetectable;

		public UIToggle englishToggle;
		public UIToggle frenchToggle;
		public UIToggle italianToggle;
		public UIToggle germanToggle;
		public UIToggle spanishToggle;

		public InputDetectable dismissButtonInputDetectable;
		public InputDetectable dismissInputDetectable;

		public GameObject switchWaitIndicator;
		public BasePresentableView switchFader;
		public float switchDelay = 0.5f;
	}
}

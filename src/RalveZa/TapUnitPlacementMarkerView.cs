/*
 * Turns a click on its input detectable into a unit slot click signal, and listens only while
 * enabled.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	public class TapUnitPlacementMarkerView : View
	{
		public InputDetectable input;

		[Inject]
		public UnitSlotClickedSignal unitSlotClickedSignal { get; set; }

		private void OnEnable()
		{
			// Paired with RemoveListener in OnDisable, so a disabled marker dispatches nothing.
			input.inputClickSignal.AddListener(OnTapped);
		}

		private void OnDisable()
		{
			input.inputClickSignal.RemoveListener(OnTapped);
		}

		private void OnTapped(InputDetectable input)
		{
			unitSlotClickedSignal.Dispatch();
		}
	}
}

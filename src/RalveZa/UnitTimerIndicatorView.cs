/*
 * Countdown indicator: Awake hides its root, SetVisible toggles the root, and SetTimerNumber
 * writes the number as the label text.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	public class UnitTimerIndicatorView : View
	{
		[SerializeField]
		public GameObject root;
		[SerializeField]
		public LocalizedLabel timeLeftLabel;

		private void Awake()
		{
			SetVisible(false);
		}

		public void SetVisible(bool isvisible)
		{
			root.SetActive(isvisible);
		}

		public void SetTimerNumber(int number)
		{
			timeLeftLabel.SetLabel(number.ToString());
		}

		/// <summary>
		/// Colors whichever label variants are present, the standard label and the TMP label.
		/// </summary>
		private void SetLabelColor(Color color)
		{
			if (timeLeftLabel.label != null) {
				timeLeftLabel.label.color = color;
			}

			if (timeLeftLabel.labelTMP != null) {
				timeLeftLabel.labelTMP.color = color;
			}
		}
	}
}

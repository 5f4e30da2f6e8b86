/*
 * Indicator that sets its label from a localization key and then shows itself.
 */
using UnityEngine;

namespace RalveZa
{
	public class UnitPointsPreviewView : UnitIndicatorBaseView
	{
		[SerializeField] 
		public LocalizedLabel pointsLabel;

		public void ShowText(string key) 
		{
			pointsLabel.SetLabel(key);
			Show();
		}
	}
}

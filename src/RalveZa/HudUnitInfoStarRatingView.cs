/*
 * Shows a star rating by activating the first stars children of starGrid and hiding the rest; for
 * example, 2 of 5.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	public class HudUnitInfoStarRatingView : View
	{
		public UIGrid starGrid;

		public void SetStarRating(int stars)
		{
			var stats = starGrid.transform.GetChildren();
			int i = 0;
			foreach(var stat in stats)
			{
				stat.gameObject.SetActive(i < stars);
				i++;
			}
		}
	}
}

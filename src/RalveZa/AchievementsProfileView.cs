/*
 * Holds the NGUI grid and the cell prefab that the achievements mediator fills.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
	public class AchievementsProfileView : View
	{
		public UIGrid achievementsGrid;
		public GameObject achievementCellPrefab;

	}
}

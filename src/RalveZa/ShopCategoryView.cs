/*
 * Sizes a shop category section from its item count.
 */
using UnityEngine;
using strange.extensions.mediation.impl;


namespace RalveZa
{
	public class ShopCategoryView : View 
	{
		
		#region inspector
		public LocalizedLabel headerLabel;
		public LocalizedLabel emptyLabel;
		public UIGrid grid;
		public UIWidget scrollerCollider;
		public TimerView categoryTimer;
		public int categoryDistance = 100;

		/// <summary>
		/// The row count is the item count divided by maxPerLine, rounded up, with at least one
		/// row; e.g. 7 items at 3 per line gives 3 rows. The height is rows times cellHeight plus
		/// categoryDistance, and it is also written to the scroller collider.
		/// </summary>
		public int GetHeight(int count)
		{
			int gridCount = count / grid.maxPerLine;
			gridCount = gridCount + (count % grid.maxPerLine > 0 ? 1 : 0);

			if(gridCount == 0) gridCount = 1;

			int height = gridCount * (int) grid.cellHeight + categoryDistance;
			scrollerCollider.height = height;
			return height;
		}

		#endregion
	}
}

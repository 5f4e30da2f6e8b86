/*
 * Generic list view that fills a grid through its data source, then keeps the centred child
 * selected through the centre-on-child component. The first display centres near the middle and
 * later displays recentre. The panel is shown at the end of Display and hidden on disable, where
 * the centre handler is also removed.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	public class CenteredGridListView<TData> : View
	{
		public UIScrollView scrollView;
		public UIGrid grid;
		public UICenterOnChild centerOnChild;

		public IListViewDataSource listViewDataSource;

		protected bool centered = false;

		public virtual void Display()
		{
			StartCoroutine(DisplayCoroutine());
		}

		private IEnumerator DisplayCoroutine()
		{
			GameObjectUtil.DestroyAllChildren(grid.transform);
			yield return null;

			listViewDataSource.ConfigureList(grid.gameObject);


			centerOnChild.onCenter += OnCenter;

			grid.Reposition();

			yield return null;

			if (centered)
			{
				centerOnChild.Recenter();
			}
			else
			{
				var grids = grid.GetChildList();
				
				if (grids.Count > 0)
				{
					// With more than two children the index is count/2 - 1, so 5 gives 1 and 6
					// gives 2; otherwise the first child is used.
					var i = grids.Count > 2 ? (grids.Count / 2) - 1 : 0;

					centerOnChild.CenterOn(grids[i]);
				}

				centered = true;
			}

			scrollView.panel.alpha = 1;
		}

		protected virtual void OnDisable()
		{
			centerOnChild.onCenter -= OnCenter;
			scrollView.panel.alpha = 0;
		}

		protected virtual void OnCenter(GameObject centerTargetObj)
		{
			// Children without a CellView of this data type are ignored.
			SetSelectedCellView(centerTargetObj.GetComponent<CellView<TData>>());
		}

		public void SetSelectedCellView(CellView<TData> cellView)
		{
			if (cellView != null)
			{
				cellView.Select();
			}
		}
	}
}

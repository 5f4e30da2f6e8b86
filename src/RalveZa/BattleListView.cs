/*
 * Shows a scrolling list of battle cells, hiding the panel while old cells are removed, then
 * creating and presenting cells one at a time with a short pause between them. Cells can later be
 * looked up by match id to update their nudge state.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using strange.extensions.mediation.impl;



namespace RalveZa
{
	public class BattleListView : View
	{
		public LocalizedLabel titleLocalizedLabel;
		public UIScrollView scrollView;
		public UIGrid grid;

		public BattlesListViewDataSource listViewDataSource;

		public virtual void Display()
		{
			StartCoroutine(DisplayCoroutine());
		}

		public IEnumerator DisplayCoroutine()
		{
			scrollView.panel.alpha = 0;
			scrollView.ResetPosition();

			GameObjectUtil.DestroyAllChildren(grid.transform);
			// Waits one frame after removing the old cells before showing the panel again.
			yield return null;
			scrollView.panel.alpha = 1;

			listViewDataSource.GetView().Clear();

			for (int idx = 0; idx < listViewDataSource.GetData().Count; idx++)
			{
				var cell = listViewDataSource.ViewForIndex(idx, grid.gameObject);

				if (cell == null)
				{
					// A missing cell stops the whole display, so the final reposition and scroll
					// reset are skipped.
					yield break;
				}

				var presentable = cell.GetComponent<AnimatedPresentableView>();

				cell.gameObject.SetActive(false);

				presentable.PresentView(true, null, false);

				yield return null;
				grid.Reposition();
				
				// About 0.05 s per cell plus frames, so ten cells take roughly half a second to
				// appear.
				yield return new WaitForSeconds(0.05f); //Wait a bit before showing next cell
			}

			yield return null;
			grid.Reposition();
			scrollView.disableDragIfFits = true;
			yield return null;
			scrollView.ResetPosition();
		}

		public void OnDisable()
		{
			// Clearing both the children and the cell list leaves an empty list for the next
			// Display.
			GameObjectUtil.DestroyAllChildren(grid.transform);
			listViewDataSource.GetView().Clear();
		}

		public void SetNudged(MatchVO match, bool nudged)
		{
			if (match == null)
			{
				return;
			}

			var battleCell = listViewDataSource.GetView().Find(cell => cell.matchId.Equals(match.match_id));

			if(battleCell != null)
			{
				battleCell.SetNudged(nudged, 1);
			}
		}


	}
}

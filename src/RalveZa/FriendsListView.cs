/*
 * Shows the friend list. Init gets or adds a data source on this object, injects it, gives it the
 * friends and starts the display coroutine. Cells are created and presented one at a time with a
 * short pause, the first is selected as soon as it exists, and focus buttons are recollected after
 * each reposition.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using strange.extensions.injector.api;
using strange.extensions.mediation.impl;



namespace RalveZa
{
	public class FriendsListView : View
	{
		public LocalizedLabel titleLocalizedLabel;
		public GameObject facebookConnect;
		public UIScrollView scrollView;
		public UIGrid grid;
		public UIFocusContainer focusContainer;

		public FriendsListViewDataSource listViewDataSource;

		[Inject] //Behold the power of reflection...
		public IInjectionBinder injectionBinder { get; set; } 

		public void Init(List<FriendVO> friends)
		{
			listViewDataSource = GameObjectUtil.GetAndAddIfMissingComponent<FriendsListViewDataSource>(this.gameObject);
			injectionBinder.injector.Inject(listViewDataSource);

			listViewDataSource.SetData(friends);

			Display();
		}

		public void SelectCell(int i)
		{
			var cell = listViewDataSource.GetView();

			// Out-of-range indexes are ignored, for example index 3 with three cells.
			if (cell != null && cell.Count > i)
			{
				var cellAt = cell[i];

				cellAt.Select();

				// Focus is given only when the cell has a focus button.
				if (cellAt.focusedButton != null)
				{
					cellAt.focusedButton.OnFocus();
				}				
			}
		}

		public virtual void Display()
		{
			StartCoroutine(DisplayCoroutine());
		}

		public IEnumerator DisplayCoroutine()
		{
			scrollView.panel.alpha = 0;
			scrollView.ResetPosition();

			GameObjectUtil.DestroyAllChildren(grid.transform);
			yield return null;
			scrollView.panel.alpha = 1;

			listViewDataSource.GetView().Clear();

			for (int idx = 0; idx < listViewDataSource.GetData().Count; idx++)
			{
				var cell = listViewDataSource.ViewForIndex(idx, grid.gameObject);

				if (cell == null)
				{
					// A missing cell ends the display, so the final reposition and scroll reset do
					// not run.
					yield break;
				}

				var presentable = cell.GetComponent<AnimatedPresentableView>();

				cell.gameObject.SetActive(false);

				presentable.PresentView(true, null, false);

				if (idx == 0)
				{
					// The first cell is selected right after it is created, before the others
					// appear.
					SelectCell(idx);
				}

				yield return null;
				grid.Reposition();
				focusContainer.CollectFocusButtons();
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
			// Focus is cleared before the cells are destroyed and the list is emptied.
			focusContainer.ClearFocus();
			GameObjectUtil.DestroyAllChildren(grid.transform);
			listViewDataSource.GetView().Clear();
		}
	}
}

/*
 * Shows the mission list. Init gets or adds a data source on this object, injects it, gives it the
 * missions and starts the display. Unlike the friend list, the data source creates every cell in
 * one ConfigureList call; all cells are hidden first, then presented one at a time with a short
 * pause. Focus buttons are collected and the first cell selected only after the last cell is
 * shown.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using strange.extensions.injector.api;
using strange.extensions.mediation.impl;



namespace RalveZa
{
	public class MapListView : View
	{
		public LocalizedLabel titleLocalizedLabel;
		public UIScrollView scrollView;
		public UIGrid grid;
		public UIFocusContainer focusContainer;

		public MissionListViewDataSource listViewDataSource;

		[Inject] //Behold the power of reflection...
		public IInjectionBinder injectionBinder { get; set; }
		
		public void Init(List<MissionVO> missions)
		{
			listViewDataSource = GameObjectUtil.GetAndAddIfMissingComponent<MissionListViewDataSource>(this.gameObject);
			injectionBinder.injector.Inject(listViewDataSource);

			listViewDataSource.SetData(missions);

			Display();
		}

		public void SelectCell(int i)
		{
			var cell = listViewDataSource.GetView();

			if (cell != null && cell.Count > i)
			{
				var cellAt = cell[i];

				cellAt.Select();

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

		private IEnumerator DisplayCoroutine()
		{
			// Waits a frame before hiding the panel and clearing old cells.
			yield return null;
			scrollView.panel.alpha = 0;
			scrollView.ResetPosition();

			GameObjectUtil.DestroyAllChildren(grid.transform);

			yield return null;

			listViewDataSource.ConfigureList(grid.gameObject);

			// The first pass hides every cell so they can be presented in order; a null cell stops
			// the display before the panel is shown.
			foreach (var cell in listViewDataSource.GetView())
			{
				if (cell == null)
				{
					yield break;
				}
				
				cell.gameObject.SetActive(false);

			}

			scrollView.panel.alpha = 1;

			foreach (var cell in listViewDataSource.GetView())
			{
				if (cell == null)
				{
					yield break;
				}

				var presentable = cell.GetComponent<AnimatedPresentableView>();

				presentable.PresentView(true, null, false);

				yield return null;
				grid.Reposition();

				yield return new WaitForSeconds(0.05f); //Wait a bit before showing next cell
			}

			yield return null;
			grid.Reposition();
			scrollView.disableDragIfFits = true;
			yield return null;
			scrollView.ResetPosition();

			focusContainer.CollectFocusButtons();
			// Skipped if a null cell ended the display earlier.
			SelectCell(0);
		}
	}
}

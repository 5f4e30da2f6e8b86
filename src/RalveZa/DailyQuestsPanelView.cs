using UnityEngine;
using strange.extensions.mediation.impl;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

namespace RalveZa 
{
	
    /// <summary>
    /// Daily quest panel. It holds the cell data source and the grid, and staggers cell show/hide
    /// animations.
    /// </summary>
    public class DailyQuestsPanelView : View
    {
		// The list view that lists the daily quests
        public DailyQuestListViewDataSource dataSource;
		public GameObject contents;
		public GameObject checkList;
		public UIGrid grid;
		public GameObject noQuestIndicator;
		public TimerView noQuestTimer;
		public bool includeSupplyDrop = false;
		[Range(0,1)]
		public float cellPresentDelayBetween = .2f;
		public float delayToRefreshAfterRedeeming = 2;
        public RendererLayerOrder rendererLayerOrder;

        private BasePresentableView _presentableView;
		public BasePresentableView presentableView 
		{ 
			get 
			{
				if (_presentableView == null)
				{
					_presentableView = GetComponent<BasePresentableView>();
				}
				return _presentableView;
			} 
		}
		
		bool populating = false;
		
		/// <summary>
		/// Called by name from animation events, so renaming it breaks those events.
		/// </summary>
		private void AnimEvent_PresentCells()
		{
			StartCoroutine(SetCellsVisibilityCoroutine(true));
		}
		
		private void AnimEvent_HideCells()
		{
			StartCoroutine(SetCellsVisibilityCoroutine(false));
		}
		
		
		public IEnumerator SetCellsVisibilityCoroutine(bool visible)
		{
			List<DailyQuestCellView> cells = dataSource.GetView();
			// Cells hide in reverse order, so the hide animation mirrors the show animation.
			IEnumerable<DailyQuestCellView> orderedCells = visible ? cells : cells.Reverse<DailyQuestCellView>();
			
			foreach(DailyQuestCellView cell in orderedCells)
			{
				cell.buttonView.presentableView.SetVisible(visible, true);
				// Waits between cells, including after the last one.
				yield return new WaitForSeconds(cellPresentDelayBetween);
			}
			
		}
		
		/*
		 * Updates the grid through a coroutine to allow the grid
		 * to wait a frame for UIGrid to calculate potential bounds changes.
		 */
		
		public virtual void Populate()
		{
			StartCoroutine(PopulateGridCoroutine());
		}
		
		public IEnumerator PopulateGridCoroutine()
		{
			if (rendererLayerOrder == null)
			{
				rendererLayerOrder = GetComponentInParent<RendererLayerOrder>();
			}
			
			// Short-circut if we are already in the business of populating.
			if (populating == true)
			{
				yield break;
			}
			populating = true;
			
			
			yield return null;
			
			// The -1000 before building the cells and the +1000 after must stay paired, or the
			// NGUI depths drift on every populate.
			NGUITools.AdjustDepth(grid.gameObject, -1000);
			
			dataSource.ConfigureList(grid.gameObject);

			// when setting the container it would have moved it to this layer
			// so when we would move back down it would of been forced back onto the correct layer.
			rendererLayerOrder.SetSortingOrderUsingContainingPanel();
			
			NGUITools.AdjustDepth(grid.gameObject, 1000);
			
			grid.Reposition();
			populating = false;
		}

		// Workaround for when the panel is re-enabled, which fails if we left a process in-between.
		void OnDisable() 
		{
			populating = false;
		}
    }
}

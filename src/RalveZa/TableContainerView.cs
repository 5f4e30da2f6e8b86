using System.Collections.Generic;
using UnityEngine;

using PathologicalGames;

using strange.extensions.mediation.impl;

namespace RalveZa
{
	/// <summary>
	/// A table of sections filled by its data source and sized by its delegate. Each section keeps a
	/// window of the cells that lie inside the panel; a drag moves the window.
	/// </summary>
	public class TableContainerView : View
	{
		public ITableViewDataSource tableDataSource;
		public ITableViewDelegate tableDelegate;
		public Transform cellPrefab;

		public SpawnPool sectionsPool;
		public List<TableSectionView> sectionList = new List<TableSectionView>();

		private UIPanel panel;

		/// <summary>
		/// Builds every section from the data source, then fills the cells that show.
		/// </summary>
		public void Init()
		{
			if (panel == null)
			{
				panel = NGUITools.FindInParents<UIPanel>(gameObject);
			}
			string poolId = SectionPoolIdentifier();
			if (sectionsPool == null)
			{
				sectionsPool = PoolManager.Pools.ContainsKey(poolId) ? PoolManager.Pools[poolId] : PoolManager.Pools.Create(poolId, gameObject);
			}
			sectionsPool.DespawnAll();
			sectionList = new List<TableSectionView>();

			int sectionCount = tableDataSource.NumberOfSections(this);
			for (int i = 0; i < sectionCount; i++)
			{
				TableSectionView section = tableDataSource.SectionForIndex(this, i);
				if (section == null)
				{
					continue;
				}
				section.InitWithTableView(this, i);
				sectionList.Add(section);
				tableDelegate.WillDisplayHeader(this, i);
			}
			UpdateVisibleCells();
		}

		public string SectionPoolIdentifier()
		{
			return "TableSections" + GetInstanceID() + "_";
		}

		public TableSectionView SectionByIndex(int index)
		{
			if (index < 0 || index >= sectionList.Count)
			{
				return null;
			}
			return sectionList[index];
		}

		public void DeleteCellInSection(TableCellView cell, TableSectionView section)
		{
			section.visibleCells.Remove(cell);
			section.DespawnCell(cell, section.transform);
			section.numCells--;
			UpdateVisibleCells();
		}

		/// <summary>
		/// The scroll view's drag end: cells that left the panel go, the next ones in come.
		/// </summary>
		public void OnDragFinished()
		{
			UpdateVisibleCells();
		}

		private void UpdateVisibleCells()
		{
			foreach (TableSectionView section in sectionList)
			{
				MarkVisibility(section);
				while (section.CanRemoveFromTheTop())
				{
					section.RemoveCellFromTheTop();
				}
				while (section.CanRemoveFromTheBottom())
				{
					section.RemoveCellFromTheBottom();
				}
				while (section.CanAddCellToTheTop())
				{
					section.AddCellToTheTop(this);
					ShowCell(section, section.visibleCells[0]);
				}
				while (section.CanAddCellToTheBottom())
				{
					section.AddCellToTheBottom(this);
					ShowCell(section, section.visibleCells[section.visibleCells.Count - 1]);
				}
			}
		}

		private void ShowCell(TableSectionView section, TableCellView cell)
		{
			cell.visible = IsInsidePanel(cell);
			tableDelegate.WillDisplayCell(this, section.sectionIndex, cell.index);
		}

		private void MarkVisibility(TableSectionView section)
		{
			foreach (TableCellView cell in section.visibleCells)
			{
				cell.visible = IsInsidePanel(cell);
			}
		}

		/// <summary>
		/// The table scrolls vertically: a cell shows while its centre lies between the panel's
		/// bottom and top edges.
		/// </summary>
		private bool IsInsidePanel(TableCellView cell)
		{
			if (panel == null || cell.contentWidget == null)
			{
				return true;
			}
			Vector3[] corners = panel.worldCorners;
			float y = cell.contentWidget.worldCenter.y;
			return y >= corners[0].y && y <= corners[1].y;
		}
	}
}

/*
 * Manages one table section: it owns a PathologicalGames spawn pool of cell instances and a
 * window, _visibleCells, of the cells in use, kept in ascending row order. InitWithTableView reads
 * the row count, title and cell prefab from the table's data source and prepares the pool,
 * despawning earlier instances. Callers grow the window with the CanAdd/Add pairs and shrink it
 * with the CanRemove/Remove pairs at either end, guided by each cell's visible flag. CellForIndex
 * lets the data source reuse an instance already spawned for a row before spawning a new one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using PathologicalGames;

using strange.extensions.mediation.impl;

using RalveZa;

namespace RalveZa
{
	public class TableSectionView : View
	{
		public Transform cellPrefab;

		[Inject]
		public IAudioService audioService{ get; set; }

		/// <summary>
		/// Looked up by name in PoolManager, so every section using the same pool id shares it.
		/// </summary>
		public SpawnPool cellPool;
		public UILabel titleLabel;
		public UISprite headerSprite;
		public UIScrollView scrollView;
		public int height;
		public int cellHeight;
		public int headerHeight;
		public int bottomOffset;
		public int sectionIndex;
		public string sectionTitle;

		protected UIPanel _panel;
        protected UIWidget _headerWidget;
        protected UIWidget _sectionWidget;
        public UIWidget sectionWidget
        {
            get { return _sectionWidget; }
        }
        public UISprite backgroundSprite;

		protected int _heightOffset;
		protected int _numCells;
		protected string _headerTitle;
		protected Color _cellBgColor;
		protected TableCellView _selectedCell;
		protected TableContainerView tableView;
		public int maxCellWidth = -1;
		public int minCellWidth = -1;
		public int actualCellWidth = -1;

		public List<TableCellView> _cells = new List<TableCellView>();
		public List<TableCellView> cells
		{
			get { return _cells; }
		}

		/// <summary>
		/// Only the Add methods insert into it, at the end after the last index or at the front
		/// before the first, which keeps it in ascending index order.
		/// </summary>
		public List<TableCellView> _visibleCells = new List<TableCellView>();
		public List<TableCellView> visibleCells
		{
			get { return _visibleCells; }
			set { _visibleCells = value; }
		}

		public int numCells
		{
			get { return _numCells; }
			set { _numCells = value; }
		}

        public bool layoutIsNeeded = true;
		public bool anchorHorizontal = true;

		/// <summary>
		/// Looks up the panel and scroll view from the parent upward, and only when they are not
		/// already assigned; InitWithTableView calls it first.
		/// </summary>
		public void Init()
		{
			if (_panel == null) {
				_panel = NGUITools.FindInParents<UIPanel>(transform.parent);
			}
			if (scrollView == null) {
				scrollView = NGUITools.FindInParents<UIScrollView>( transform.parent);
			}
		}

		protected virtual void OnDisable()
		{
			if(cellPool != null)
			{
			}
		}

		/// <summary>
		/// Reuses a pool with this name or creates one under this GameObject, then despawns
		/// everything so the section starts with no live cells.
		/// </summary>
		public void InitCellPoolWithIdentifier(string id)
		{
			if (PoolManager.Pools.ContainsKey(id)) {
				cellPool = PoolManager.Pools[id];

			} else {
				cellPool = PoolManager.Pools.Create(id, gameObject);
			}

			cellPool.DespawnAll ();
		}

		public virtual	void InitWithTableView(TableContainerView tableView, int index)
		{
			Init ();
            // The pool id joins the table's section pool identifier with this section's title, so
            // SectionIndexTitles must have an entry for index, and sections with equal titles
            // share one pool.
            string poolId = tableView.SectionPoolIdentifier() + tableView.tableDataSource.SectionIndexTitles(tableView)[index];
            _numCells = tableView.tableDataSource.NumberOfItemsInSection(tableView,index);
            if (PoolManager.Pools.ContainsKey(poolId))
            {
                cellPool = PoolManager.Pools[poolId];
            }
            else
            {
                // Only a newly created pool is preloaded, with one instance of the table's cell
                // prefab per item; an existing pool is reused as it is.
                cellPool = PoolManager.Pools.Create(poolId, gameObject);
                if(tableView.cellPrefab != null)
                {
                    PrefabPool cellPrefabPool = new PrefabPool(tableView.cellPrefab);
                    cellPrefabPool.preloadAmount = _numCells;
                    cellPool.CreatePrefabPool(cellPrefabPool);
                }
            }

			//If there were any spawned cells, despawn them when populating
			cellPool.DespawnAll ();

			this.tableView = tableView;
            _sectionWidget = GetComponent<UIWidget>();
            sectionIndex = index;
            sectionTitle = tableView.tableDataSource.SectionIndexTitles(tableView)[index];
            // SpawnCell asks the pool for this prefab; TableViewController's default returns the
            // table's cell prefab.
            cellPrefab = tableView.tableDataSource.CellPrefabForSection(tableView, index);
        }
			
        public TableCellView SpawnCell(Transform parentT)
        {
            // The instance is reparented, placed at the local origin and reset through
            // PrepareForReuse; a prefab without TableCellView is logged and yields null.
            Transform cellInstance = cellPool.Spawn(cellPrefab);
            cellInstance.parent = parentT;
            cellInstance.localPosition = Vector3.zero;
            TableCellView cellView = cellInstance.GetComponent<TableCellView>();
            if (cellView == null)
            {
                Logger.Warn("Spawning a table cell without TableCellView component" + cellInstance);
                return null;
            }
            cellView.PrepareForReuse();
            return cellView;
        }

		public void DespawnCell(TableCellView cell, Transform parentT)
		{
			Transform cellTr = cell.transform;
			cellPool.Despawn(cellTr, parentT);
		}

        /// <summary>
        /// Hooks the cell's selection and index-change callbacks to this section's virtual
        /// handlers, then sets the index.
        /// </summary>
        public void SetCell(TableCellView tableCell, int i)
        {
            tableCell.cellSelected = (cellSelected) =>
            {
                OnCellSelected(cellSelected);
            };
            tableCell.indexUpdated = (c) =>
            {
                OnCellIndexUpdated(c);
            };
            tableCell.index = i;
        }

        protected virtual void OnCellIndexUpdated(TableCellView cell)
        {
		}

        protected virtual void OnCellSelected(TableCellView cell)
        {
            _selectedCell = cell;
        }

		/// <summary>
		/// Example: 5 rows, last window cell at index 3 and visible gives true; at index 4 it gives
		/// false. An empty window gives true, so adding starts at row 0.
		/// </summary>
		public  bool CanAddCellToTheBottom()
		{
			if (_numCells == 0) {
				return false;
			}

			if (_visibleCells.Count == 0) {
				return true;
			}
			TableCellView lastVisibleCell = _visibleCells[_visibleCells.Count - 1];
			return (lastVisibleCell.visible && (lastVisibleCell.index < _numCells - 1));

		}

		/// <summary>
		/// An empty window gives false.
		/// </summary>
		public bool VisibleAndLastCell()
		{
			if (_visibleCells != null && _visibleCells.Count == 0) {
				return false;
			}

			TableCellView lastVisibleCell = _visibleCells[_visibleCells.Count - 1];
			return (lastVisibleCell.visible && (lastVisibleCell.index == _numCells - 1));
		}

		/// <summary>
		/// Gives the negation of VisibleAndLastCell, including true for an empty window, and also
		/// true for a null list.
		/// </summary>
		public bool NotVisibleAndLastCell()
		{
			if (_visibleCells == null || _visibleCells.Count == 0)
			{
				return true;
			}

			TableCellView lastVisibleCell = _visibleCells[_visibleCells.Count - 1];
			return (!lastVisibleCell.visible || (lastVisibleCell.index != _numCells - 1));
		}

		public bool VisibleAndFirstCell()
		{
			if (_visibleCells != null && _visibleCells.Count == 0)
			{
                return false;
			}

			TableCellView firstVisibleCell = _visibleCells[0];
			return (firstVisibleCell.visible && (firstVisibleCell.index == 0));

		}

		/// <summary>
		/// Requests the row after the window's last cell, or row 0 for an empty window.
		/// TableViewController returns an instance already bound to that index or spawns one. No
		/// bounds check happens here, so CanAddCellToTheBottom is the precondition.
		/// </summary>
		public  void AddCellToTheBottom(TableContainerView table)
		{
			TableCellView cell = null;
			if (_visibleCells.Count > 0) {
				TableCellView lastCell = _visibleCells [visibleCells.Count - 1];

				//this will uddate index
				cell = table.tableDataSource.CellForRowInTableSection (table, this, lastCell.index + 1);
			} else {
				//this will uddate index
				cell = table.tableDataSource.CellForRowInTableSection (table, this, 0);
			}

            // Anchors the cell to this section at full width, with the top inset by the header
            // height and the bottom raised by the rows from this index to the end, all using row
            // 0's height. Example: header 100, 5 rows of 100, index 2 gives top -100 and bottom
            // 300.
            if (cell.needsLayout)
            {
                int sectionHeaderHeight = (int)table.tableDelegate.HeightForHeaderInSection(table, sectionIndex);
                int cellCount = table.tableDataSource.NumberOfItemsInSection(table, sectionIndex);
                cell.contentWidget.leftAnchor.absolute = 0;
                cell.contentWidget.rightAnchor.absolute = 0;
                cell.contentWidget.topAnchor.absolute = - sectionHeaderHeight;
                cell.contentWidget.bottomAnchor.absolute = (int)((cellCount - cell.index) * table.tableDelegate.HeightForRowInSection(table, sectionIndex, 0));
                cell.contentWidget.SetAnchor(transform);
                cell.contentWidget.ResetAnchors();
                cell.contentWidget.UpdateAnchors();
                cell.contentWidget.UpdateVisibility(true, true);
                // The cell enters the window marked not visible, and clearing needsLayout makes
                // later re-adds of this instance skip the anchoring.
                cell.visible = false;
                cell.needsLayout = false;
            }
            // Both the GameObject and the content object are activated, because removal only
            // deactivates contentObject.
            _visibleCells.Add(cell);
            cell.gameObject.SetActive(true);
            if (cell.contentObject && !cell.contentObject.gameObject.activeSelf)
            {
                cell.contentObject.gameObject.SetActive(true);
            }
		}

		/// <summary>
		/// False for an empty section or when the window already starts at row 0; otherwise true
		/// for an empty window, or only while the top cell is visible.
		/// </summary>
		public  bool CanAddCellToTheTop()
		{
            if (_numCells == 0)
            {
                return false;
			}

			if (_visibleCells.Count == 0) {
				return true;
			}
			TableCellView firstVisibleCell = _visibleCells[0];
            if(firstVisibleCell.index == 0)
            {
                return false;
            }
			return firstVisibleCell.visible;
		}

		public  void AddCellToTheTop(TableContainerView table)
		{
			TableCellView cell = null;

			if (_visibleCells.Count > 0) {
				TableCellView lastCell = _visibleCells [0];
				//this will uddate index
				cell = table.tableDataSource.CellForRowInTableSection(table, this, lastCell.index - 1);
			} else if(cellPool.spawned.Count > 0)
			{
				// With an empty window, this starts from the section's last row, not from row 0.
				cell = table.tableDataSource.CellForRowInTableSection (table, this, _numCells - 1);
			} else {
				// With nothing spawned yet, the window starts at row 0.
				cell = table.tableDataSource.CellForRowInTableSection (table, this, 0);
			}

            if (cell.needsLayout)
            {
                int sectionHeaderHeight = (int)table.tableDelegate.HeightForHeaderInSection(table, sectionIndex);
                int cellCount = table.tableDataSource.NumberOfItemsInSection(table, sectionIndex);
                cell.contentWidget.leftAnchor.absolute = 0;
                cell.contentWidget.rightAnchor.absolute = 0;
                cell.contentWidget.topAnchor.absolute = - sectionHeaderHeight;
                // As when adding at the bottom: the rows from this index to the end times the
                // height of row 0.
                cell.contentWidget.bottomAnchor.absolute = (int)((cellCount - cell.index) * table.tableDelegate.HeightForRowInSection(table, sectionIndex, 0));
                cell.contentWidget.SetAnchor(transform);
                cell.contentWidget.ResetAnchors();
                cell.contentWidget.UpdateAnchors();
                cell.contentWidget.UpdateVisibility(true, true);
                cell.visible = false;
                cell.needsLayout = false;
            }

            // Inserting at the front keeps the window in ascending order.
            _visibleCells.Insert(0, cell);
			cell.gameObject.SetActive(true);
            if (cell.contentObject && !cell.contentObject.gameObject.activeSelf)
            {
                cell.contentObject.gameObject.SetActive(true);
            }
        }

		/// <summary>
		/// Either end can be dropped only once its cell is no longer visible; an empty window gives
		/// false.
		/// </summary>
		public bool CanRemoveFromTheBottom()
		{
            return _visibleCells.Count > 0 && !_visibleCells[_visibleCells.Count - 1].visible;
		}

        public void RemoveCellFromTheBottom()
		{
			TableCellView cell = _visibleCells[_visibleCells.Count - 1];
			_visibleCells.RemoveAt(_visibleCells.Count - 1);
			// Only the content object is deactivated: the cell stays spawned and its GameObject
			// active, so CellForIndex can still find it and the Add methods reactivate it.
			cell.contentObject.gameObject.SetActive(false);
		}

		public  bool CanRemoveFromTheTop()
		{
			if (_visibleCells.Count == 0) {
				return false;
			}
			TableCellView cell = _visibleCells[0];
			if (!cell.visible) {
				return true;
			}
			return false;
		}

        public  void RemoveCellFromTheTop()
		{
            TableCellView cell = _visibleCells[0];
			_visibleCells.RemoveAt(0);
			cell.contentObject.gameObject.SetActive(false);
		}

		/// <summary>
		/// Looks in the window first, then at the spawned instance at position i, then scans every
		/// spawned instance. An index at or past the spawned count returns null without scanning,
		/// and no match also gives null.
		/// </summary>
		public TableCellView CellForIndex(int i)
		{
			// searching in visible first
            foreach (TableCellView cell in _visibleCells)
            {
                if (cell.index == i)
                {
                    return cell;
                }
            }
            // Searching in spawned
			if (i >= cellPool.spawned.Count) {
				return null;
			}

			TableCellView spawnedCell = cellPool.spawned[i].GetComponent<TableCellView>();
            if(spawnedCell.index == i)
            {
                return spawnedCell;
            }

            // search through all cells
            for (int j = 0; j < cellPool.spawned.Count; j++)
            {
                spawnedCell = cellPool.spawned[j].GetComponent<TableCellView>();
                if (spawnedCell.index == i)
                {
                    return spawnedCell;
                }
            }
            return null;
		}


	}
}

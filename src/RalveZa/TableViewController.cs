/*
 * Serves as both data source and delegate for a TableContainerView, with virtual defaults: one
 * section, no items, and 100-unit row and header heights. Setup runs once, from Awake or Init: it
 * loads the empty section prefab if unset, finds or adds the container, registers itself and
 * initialises it. Each row's cell comes from the section when an instance is already bound to that
 * index, and is spawned and wired only when none exists. Selection then flows through
 * WillSelectRowInSection into DidSelectRowInSection.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

using strange.extensions.mediation.impl;

namespace RalveZa
{
	public class TableViewController : View, ITableViewDataSource, ITableViewDelegate
	{
		[Inject]
		public IAudioService audioService{ get; set; }

		public TableContainerView tableView;

		public Transform		 emptySectionPrefab;

		/// <summary>
		/// Guards InternalInit, so Awake and a later Init call set up the table only once.
		/// </summary>
		private bool bInitialized = false;

		protected virtual void InternalInit()
		{
			if(bInitialized)
			{
				return;
			}

            if (emptySectionPrefab == null)
            {
                // Loaded only when left unassigned; SectionForIndex spawns it for indices with no
                // existing section.
                emptySectionPrefab = Resources.Load<Transform>("Prefabs/UI/EmptyTableSection");
            }
			if (tableView == null) {

				tableView = gameObject.GetComponentInChildren<TableContainerView> ();
			}

			// If no container is found among the children, one is added to this GameObject.
			if (tableView == null) {
				tableView = gameObject.AddComponent<TableContainerView>();
			}

			InitWithTableView ( tableView);
			bInitialized = true;
		}

		protected override void Awake ()
		{
			base.Awake ();

			InternalInit ();
		}

		public virtual void Init()
		{
			InternalInit ();
		}

		public virtual void InitWithTableView(TableContainerView tableView)
		{
			this.tableView = tableView;
			// Both roles are registered before tableView.Init runs.
			this.tableView.tableDataSource = this;
			this.tableView.tableDelegate = this;
			this.tableView.Init ();
		}

		// ITableViewDataSource

		public virtual TableCellView CellForRowInSection(TableContainerView table,int section, int row)
		{
			// Resolves the section through the data source, stamps its index and title, then
			// reuses or spawns the row's cell.
			TableSectionView tableSection = table.tableDataSource.SectionForIndex(table, section);
            tableSection.sectionIndex = section;
            tableSection.sectionTitle = table.tableDataSource.SectionIndexTitles(table)[section];
            return CellForRowInTableSection(table, tableSection, row);
        }

		public virtual TableCellView CellForRowInTableSection(TableContainerView table,TableSectionView tableSection, int row)
		{
			// An instance already bound to this row, including one scrolled out of the window, is
			// returned as is.
			TableCellView tableCellView = tableSection.CellForIndex (row);
            if(tableCellView != null)
            {
                return tableCellView;
            }
            return SpawnAndConfigureCell(table, tableSection, row);
		}
        public virtual Transform CellPrefabForSection(TableContainerView table, int section)
        {
            return table.cellPrefab;
        }
        protected virtual TableCellView SpawnAndConfigureCell(TableContainerView table, TableSectionView tableSection, int row)
        {
            TableCellView tableCellView = tableSection.SpawnCell(tableSection.gameObject.transform);
            tableSection.SetCell(tableCellView, row);
            // Assigning here replaces the handler that SetCell just installed, so selection goes
            // to the delegate with the path returned by WillSelectRowInSection rather than to the
            // section's OnCellSelected.
            tableCellView.cellSelected = (cellSelected) =>
            {
				// This will update the selected index
                IndexPath path = table.tableDelegate.WillSelectRowInSection(table, tableSection.sectionIndex, row);
                table.tableDelegate.DidSelectRowInSection(table, path.section, path.row);
            };

			tableCellView.cellDeleted = (cellDeleted) => 
			{
				table.DeleteCellInSection(cellDeleted,tableSection);
			};
            return tableCellView;
        }
		public virtual int NumberOfSections(TableContainerView table)
		{
			return 1;
		}

		public virtual int NumberOfItemsInSection (TableContainerView table, int section)
		{
			return 0;
		}

		/// <summary>
		/// Rows are items divided by items per row, rounded up. Example: 7 items at 3 per row gives
		/// 7/3+1 = 3 rows, and 6 items gives 2. Fewer than 2 items, or 1 or fewer per row, returns
		/// the item count unchanged.
		/// </summary>
		public virtual int NumberOfRowsInSection(TableContainerView table, int section)
		{
			int numItemsInSection = table.tableDataSource.NumberOfItemsInSection(table, section);
			if (numItemsInSection < 2) {

				return numItemsInSection;
			}
			int numberOfRows = numItemsInSection;
			int numberOfItemsInRow = table.tableDataSource.NumberOfItemsInRowInSection(table, section);
			if (numberOfItemsInRow <= 1) {

				return numItemsInSection;
			}
			if (numberOfRows % numberOfItemsInRow != 0) {
				numberOfRows = (numberOfRows / numberOfItemsInRow) + 1;
			} else {
				numberOfRows = numberOfRows / numberOfItemsInRow;
			}
			return numberOfRows;
		}

		public virtual int NumberOfItemsInRowInSection(TableContainerView table, int section)
		{
			return 1;
		}

		public virtual List<string> SectionIndexTitles (TableContainerView table)
		{
			return new List<string>();
		}

		public virtual TableSectionView SectionForTitle(TableContainerView table, string title)
		{
			if (table.sectionList == null) {

				Logger.Error ("Adding a table section without TableSectionView component");
				return null;
			}

			// The first section whose title matches exactly is returned, or null when none
			// matches.
			foreach (TableSectionView c in table.sectionList) {

				if (c.sectionTitle == title) {

					return c;
				}
			}

			return null;
		}

		public virtual TableSectionView SectionForIndex (TableContainerView table, int index)
		{
			Transform sectionTr = null;
            TableSectionView sectionView = null;
            // When sectionList is missing or has no entry for index, a section is spawned from
            // emptySectionPrefab at the local origin; otherwise the pooled section at that
            // position is used.
            if ( table.sectionList == null || table.sectionList.Count() <= index)
            {
				sectionTr = table.sectionsPool.Spawn(emptySectionPrefab);
				sectionTr.localPosition = Vector3.zero;
			} else {
				sectionTr =  table.sectionsPool[index];
			}
            sectionView = sectionTr.GetComponent<TableSectionView>();
            if (sectionView == null)
            {
                Logger.Error("Adding a table section without TableSectionView component");
                return null;
            }
            // The title is filled from SectionIndexTitles only when empty, so that list must cover
            // index; the index is overwritten every time.
            if (string.IsNullOrEmpty(sectionView.sectionTitle))
            {
                sectionView.sectionTitle = SectionIndexTitles(table)[index];
            }
            sectionView.sectionIndex = index;
            return sectionView;
        }

		public virtual List<string> HeaderSpriteNames (TableContainerView table)
		{
			return new List<string>();
		}

		public virtual string HeaderSpriteNameForIndex(TableContainerView table, int index)
		{
			List<string> headerNames = HeaderSpriteNames (table);
			// No names gives null, while an index past the list throws instead of returning null.
			if (headerNames == null || headerNames.Count == 0)
			{
				return null;
			}
			if (index < headerNames.Count) {
				return HeaderSpriteNames (table) [index];
			} else {
				throw new IndexOutOfRangeException("HeaderSpriteNameForIndex - index is larger than the name's count : " + index + " : " + headerNames.Count);
            }
		}


		// ITableViewDelegate
		public virtual float HeightForRowInSection(TableContainerView table, int section, int row)
		{
            // A constant 100 for every row; subclasses can override it per table.
            return 100;
		}

        public virtual float HeightForHeaderInSection(TableContainerView table, int section)
		{
            return 100;
        }

        public virtual float HeightForSection(TableContainerView table, int section)
        {
            // Header height plus each row height over NumberOfRowsInSection. Example with the
            // defaults and 7 items at 3 per row: 100 + 3*100 = 400.
            float sectionHeight = HeightForHeaderInSection(table, section);
            int numberOfRows = NumberOfRowsInSection(table, section);
            for (int i = 0; i < numberOfRows; i++)
            {
                sectionHeight += HeightForRowInSection(table, section, i);
            }
            return sectionHeight;
        }

        public virtual IndexPath WillSelectRowInSection(TableContainerView table, int section, int row)
		{
			// IndexPath's constructor takes the row before the section.
			return new IndexPath (row,section);
		}

		/// <summary>
		/// The default Did and Will display handlers only log.
		/// </summary>
		public virtual void DidSelectRowInSection(TableContainerView table, int section, int row)
		{
			Logger.Log ("Selected row: " + row + " in a section: " + section + "in a table - " + table);
		}

		public virtual IndexPath WillDeselectRowInSection(TableContainerView table, int section, int row)
		{
			return new IndexPath (row,section);
		}

		public virtual void DidDeselectRowInSection(TableContainerView table, int section, int row)
		{
			Logger.Log ("Deselected row: " + row + " in a section: " + section + "in a table - " + table);
		}

		public virtual void WillDisplayCell(TableContainerView table, int section,  int row)
		{
			Logger.Log ("Displaying cell in a row: " + row + " in a section: " + section + "in a table - " + table);
		}

		public virtual void WillDisplayHeader(TableContainerView table, int section)
		{
			Logger.Log ("Displaying header in a section: " + section + "in a table - " + table);
		}

	}
}

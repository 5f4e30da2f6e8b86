/*
 * Defines the data source a table container queries for its structure. It reports how many
 * sections, rows and items there are, which cell or cell prefab serves a row or section, and the
 * section titles and header sprite names. Every call receives the asking table, so one source can
 * serve several tables.
 */
using System.Collections.Generic;

using UnityEngine;

namespace RalveZa
{
	public interface ITableViewDataSource
	{
		
		TableCellView CellForRowInSection( TableContainerView table, int section, int row );
		
		TableCellView CellForRowInTableSection( TableContainerView table, TableSectionView tableSection, int row );
		
		Transform CellPrefabForSection( TableContainerView table, int section );
		
		int NumberOfSections( TableContainerView table );

		int NumberOfItemsInSection( TableContainerView table, int section );
		
		int NumberOfRowsInSection( TableContainerView table, int section ); 
		
		int NumberOfItemsInRowInSection( TableContainerView table, int section );
		
		List<string> SectionIndexTitles( TableContainerView table );
		
		TableSectionView SectionForTitle( TableContainerView table, string title );

		TableSectionView SectionForIndex( TableContainerView table, int index );
		
		List<string> HeaderSpriteNames( TableContainerView table );
		
		string HeaderSpriteNameForIndex( TableContainerView table, int index );
	}
}

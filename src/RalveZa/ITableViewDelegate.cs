/*
 * Defines the table delegate, which supplies heights for rows, headers and sections and receives
 * selection and display events. The Will-select and Will-deselect calls return an IndexPath,
 * whereas the Did calls and display calls return nothing.
 */
namespace RalveZa
{
	public interface ITableViewDelegate
	{
		float HeightForRowInSection( TableContainerView table, int section, int row );
		
		float HeightForHeaderInSection( TableContainerView table, int section );
		
		float HeightForSection( TableContainerView table, int section );
		
		IndexPath WillSelectRowInSection( TableContainerView table, int section, int row );
		
		void DidSelectRowInSection( TableContainerView table, int section, int row );
		
		IndexPath WillDeselectRowInSection( TableContainerView table, int section, int row );
		
		void DidDeselectRowInSection( TableContainerView table, int section, int row );

		void WillDisplayCell( TableContainerView table, int section, int row );
		
		void WillDisplayHeader( TableContainerView table, int section );
	}
}

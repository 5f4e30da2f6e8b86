/*
 * Declares an item adjustment type enum and a callback for unit selection changes.
 */
using UnityEngine;

namespace RalveZa
{
	public enum ItemAdjustmentType
	{
		Horizontal,
		Vertical,
		Custom
	}

	public interface IUnitSelectionDelegate
	{
		void UnitSelectionChanged( UnitCollectionButtonView button );
	}
}

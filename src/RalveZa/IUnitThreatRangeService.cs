/*
 * Defines showing a unit's threat range and hiding it again.
 */
using UnityEngine;

namespace RalveZa
{
	public interface IUnitThreatRangeService
	{
        void ShowThreatRange(UnitRange range);
        void HideRange();
	}
}

using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// Determines the unit/faction type for the targetting filters used in <see cref="IEffectComponentModel"/>.
    /// </summary>
    public interface IUnitTypeComponentModel
	{
		/// <summary>
		/// A list, so one unit may carry several types.
		/// </summary>
		List<string> unitType { get; }
	}
}

/*
 * Base for super-power actions, adding settable flags for sufficient points, use and validity.
 */
using UnityEngine;

namespace RalveZa
{
	public abstract class BaseSuperPowerAction : BaseUnitAction
	{
		protected BaseSuperPowerAction ()
		{
		}

		public bool hasSufficientPoints { get; set; }
		public bool isUsed { get; set; }
		public bool isValid { get; set; }
	}
}

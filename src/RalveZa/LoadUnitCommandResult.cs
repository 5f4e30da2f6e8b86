/*
 * Move-or-act result naming the loader unit and its component results.
 */
using System.Collections.Generic;

namespace RalveZa
{
	public class LoadUnitCommandResult : MoveOrActCommandResult
	{
		public UnitModel loaderUnit;
		public List<ComponentResult> componentResults = new List<ComponentResult>();
	}
}

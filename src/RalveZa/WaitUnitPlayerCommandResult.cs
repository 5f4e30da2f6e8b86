/*
 * Wait outcome: the targets hit by the waiting unit's area attack, plus component results.
 */
using System.Collections.Generic;

namespace RalveZa
{
	public class WaitUnitPlayerCommandResult : MoveOrActCommandResult
	{
		public List<AffectedTarget> affectedTargets = new List<AffectedTarget>();
		public List<ComponentResult> componentResults = new List<ComponentResult>();
	}
}

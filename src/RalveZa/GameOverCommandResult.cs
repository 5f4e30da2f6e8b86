/*
 * Game-over result listing the winner's units that celebrate.
 */
using System.Collections.Generic;

namespace RalveZa
{
	public class GameOverCommandResult : BasePlayerCommandResult
	{
		public List<UnitModel> unitsCelebrating;
	}
}

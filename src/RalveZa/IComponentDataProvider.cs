/*
 * Component database plus a super-power list and lookup by type and level.
 */
using System.Collections.Generic;

namespace RalveZa
{
	public interface IComponentDataProvider : IMatchDataProvider<ComponentVO>
	{
		List<SuperPowerComponentVO> allSuperPowerVOs { get; }
		SuperPowerComponentVO GetComponentByTypeAndLevel(string type, int level);
	}
}

/*
 * Mission database with filtering by type and optional player, and lock checks.
 */
using System.Collections.Generic;

namespace RalveZa
{
	public interface IMissionDataProvider : IMatchDataProvider<MissionVO>
	{
		List<MissionVO> Filter(string missionType, string playerId = null);
		bool IsMissionLocked(string missionId);
	}
}

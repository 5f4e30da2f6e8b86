/*
 * Match kinds; INVALID is zero, so an unset field reads INVALID.
 */
namespace RalveZa
{
	public enum MatchTypeEnum
	{
		INVALID,
		PVP,
		CPU,
		PNP,
		PVE,
		ANY,
	}
}

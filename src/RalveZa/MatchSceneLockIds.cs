/*
 * Holds string lock ids for the match scene. Each constant's value is spelled the same as its own
 * name.
 */
namespace RalveZa
{
	public static class MatchSceneLockIds
	{
		public const string TRIGGER_ACTION = "TRIGGER_ACTION";
		public const string COMMAND_SERVICE = "COMMAND_SERVICE";
		public const string COMPLETE_MATCH_CALL = "COMPLETE_MATCH_CALL";
		public const string UPDATE_MATCH_CALL = "UPDATE_MATCH_CALL";
	}
}

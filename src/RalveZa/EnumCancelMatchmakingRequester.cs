/*
 * Tells whether the local player or the server cancelled matchmaking.
 */
namespace RalveZa
{
public enum EnumCancelMatchmakingRequester
{
		LocalPlayer,
		Server,
}
}

/*
 * Four options for whether a request needs a session token.
 */
namespace RalveZa
{
	public enum RequiresSessionToken
	{
		Always,
		Never,
		WhenAvailable,
		EmptySession
	}
}

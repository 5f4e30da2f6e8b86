/*
 * Ten response status values, with Ok first at zero.
 */
namespace RalveZa
{
	public enum ResponseStatus
	{
		Ok,
		ConnectionError,
		InvalidSession,
		ParsingError,
		ForceUpdate,
		Init,
		Aborted,
		Resend,
		ParsingResponse,
		Failure
	}
}

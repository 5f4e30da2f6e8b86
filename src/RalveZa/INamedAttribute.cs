/*
 * Read-only string id, unlike IIdentifiable, whose id is settable.
 */
namespace RalveZa
{
	public interface INamedAttribute
	{
		string id { get; }
	}
}

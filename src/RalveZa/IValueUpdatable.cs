/*
 * Defines a single call that refreshes an implementer's values.
 */
namespace RalveZa
{
	public interface IValueUpdatable
	{
		void UpdateValues();
	}
}

/*
 * Declares an empty class inside the shared RalveZa namespace.
 */
namespace RalveZa
{
	public class EffectHandlerUtils
	{
	}
}

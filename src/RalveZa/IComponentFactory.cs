/*
 * Builds a ComponentModel from a component id string.
 */
namespace RalveZa
{
	public interface IComponentFactory
	{
		ComponentModel CreateComponent(string componentId);
	}
}

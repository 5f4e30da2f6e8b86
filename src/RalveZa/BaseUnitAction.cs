/*
 * Base for unit actions, tying each to an action component model.
 */
namespace RalveZa
{
	public abstract class BaseUnitAction : BaseMatchAction
	{
		protected BaseUnitAction ()
		{
		}

		public ActionComponentModel associatedComponent { get; set; }
	}
}

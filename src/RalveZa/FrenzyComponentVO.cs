/*
 * Holds a bonus_actions count for a component and wraps itself in a FrenzyComponentModel, ignoring
 * the factory argument.
 */
namespace RalveZa
{
	public class FrenzyComponentVO : ComponentVO
	{
		public int bonus_actions;

		public FrenzyComponentVO () {}

		public override string ToString ()
		{
			return "[" + id + " : " + type + " : " + bonus_actions + "]";
		}

		public override ComponentModel CreateComponentModel (ComponentFactory componentFactory)
		{
			return new FrenzyComponentModel (this);
		}

	}
}

/*
 * Holds a health value and wraps itself in a HealthComponentModel, ignoring the factory argument.
 * ToString adds health and the base value.
 */
namespace RalveZa{
	public class HealthComponentVO : ComponentVO
	{
		public int health;


		public HealthComponentVO () { }

		
		public override string ToString ()
		{
			return "[" + id + " : " + type + " : " + health +" : " + value+ "]";
		}

		public override ComponentModel CreateComponentModel(ComponentFactory componentFactory)
		{
			return new HealthComponentModel(this);
		}
	}

}

/*
 * Movement data for a component: a movement type name, a point count and a charger flag.
 * CreateComponentModel wraps it in a MovementComponentModel and ignores the factory.
 */
namespace RalveZa
{
	public class MovementComponentVO : ComponentVO
	{
		public string movement_type;

		public int movement_points;

	    public bool charger;
	    
		public MovementComponentVO () {}

		public override string ToString ()
		{
			return "[" + id + " : " + type +" : " + movement_type +" : " + movement_points + " : " +value+ "]";
		}

		public override ComponentModel CreateComponentModel(ComponentFactory componentFactory)
		{
			return new MovementComponentModel(this);
		}
	}
}

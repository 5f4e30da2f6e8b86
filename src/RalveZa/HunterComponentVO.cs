/*
 * Holds a float combat factor and a unit type string, both printed by ToString, and wraps itself
 * in a HunterComponentModel without using the factory.
 */
namespace RalveZa
{
	public class HunterComponentVO : ComponentVO
	{
		public float combat_factor;
		public string unit_type;

		public HunterComponentVO () { }
		
		public override string ToString ()
		{
			return "[" + id + " : " + type + " : " + combat_factor + " : " + unit_type + " : " + value+ "]";
		}

		public override ComponentModel CreateComponentModel(ComponentFactory componentFactory)
		{
			return new HunterComponentModel(this);
		}
	}
	
}

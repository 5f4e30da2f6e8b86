/*
 * Unit component data: a list of unit types, a health value and an armor value.
 * CreateComponentModel wraps it in a UnitComponentModel and ignores the factory argument.
 */
using System.Collections.Generic;

namespace RalveZa
{
	public class UnitComponentVO : ComponentVO
	{
		public List<string> unit_type;

		public int health;

		public int armor;

		public UnitComponentVO ()
		{
		}

		public override string ToString ()
		{
			return "[" + id + " : " + type + " : " + unit_type + " : " + health + " : " + armor + "]";
		}

		public override ComponentModel CreateComponentModel(ComponentFactory componentFactory)
		{
			return new UnitComponentModel(this);
		}
		
	}
}

/*
 * Carries no fields of its own and maps only to a WardenComponentModel.
 */
namespace RalveZa
{
	public class WardenComponentVO : ComponentVO
	{
		public WardenComponentVO () { }

		public override ComponentModel CreateComponentModel(ComponentFactory componentFactory)
		{
			return new WardenComponentModel(this);
		}

	}
	
}

/*
 * Holds a unit spawn id and a skin id, and wraps itself in a SpawnOnDeathComponentModel without
 * using the factory.
 */
namespace RalveZa
{
	public class SpawnOnDeathComponentVO : ComponentVO
	{
		public string unit_spawn_id;
		public string unit_skin_id;

		public SpawnOnDeathComponentVO(){}

        public override ComponentModel CreateComponentModel(ComponentFactory componentFactory)
        {
            return new SpawnOnDeathComponentModel(this);
        }
	}
}

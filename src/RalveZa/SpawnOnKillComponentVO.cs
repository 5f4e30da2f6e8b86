/*
 * Holds a unit spawn id and a skin id, and wraps itself in a SpawnOnKillComponentModel without
 * using the factory.
 */
namespace RalveZa
{
	public class SpawnOnKillComponentVO : ComponentVO
	{
		public string unit_spawn_id;
		public string unit_skin_id;

		public SpawnOnKillComponentVO(){}

        public override ComponentModel CreateComponentModel(ComponentFactory componentFactory)
        {
            return new SpawnOnKillComponentModel(this);
        }
	}
}

/*
 * Holds the building component's data: a defense value plus flags for hiding and sea loading.
 * CreateComponentModel builds a BuildingComponentModel from it.
 */
namespace RalveZa
{
    public class BuildingComponentVO : ComponentVO
    {
        public int defense;
        public bool can_hide;
	    public bool can_load_sea;
	    public BuildingComponentVO()
        {
        }

        public override ComponentModel CreateComponentModel(ComponentFactory componentFactory)
        {
            return new BuildingComponentModel(this);
        }
    }
}

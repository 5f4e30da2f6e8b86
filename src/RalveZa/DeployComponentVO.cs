/*
 * Deploy action component with no fields beyond its base. CreateComponentModel builds a
 * DeployComponentModel from it.
 */
namespace RalveZa
{
    public class DeployComponentVO : ActionComponentVO
    {
        public DeployComponentVO()
        {
        }

        public override ComponentModel CreateComponentModel(ComponentFactory componentFactory)
        {
            return new DeployComponentModel(this);
        }
    }
}

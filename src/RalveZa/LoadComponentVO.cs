/*
 * Holds load action data: a load type and a can_eat flag. It is built into a LoadComponentModel,
 * which CanLoadUnit looks for on the unit being carried.
 */
namespace RalveZa
{
    public class LoadComponentVO : ActionComponentVO
    {
        public string load_type;
        public bool can_eat;

        public LoadComponentVO()
        {
        }

        public override ComponentModel CreateComponentModel(ComponentFactory componentFactory)
        {
            return new LoadComponentModel(this);
        }
    }
}

/*
 * Holds unload action data: a transport capacity, the accepted load types and a range list.
 * CreateComponentModel builds the UnloadComponentModel that CanLoadUnit asks whether a unit with a
 * load component may be loaded.
 */
using System.Collections.Generic;

namespace RalveZa
{
    public class UnloadComponentVO : ActionComponentVO
    {
        public int transport_max;
        public List<string> valid_load_types;
        public List<int> range;

        public UnloadComponentVO()
        {
        }

        public override string ToString()
        {
            return "[" + id + " : " + type + " : " + transport_max + " : " + valid_load_types + " : " + value + "]";
        }

        public override ComponentModel CreateComponentModel(ComponentFactory componentFactory)
        {
            return new UnloadComponentModel(this);
        }
    }
}

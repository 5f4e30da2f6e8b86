/*
 * Holds the displacement component's data: a distance plus flags for stopping on collision and for
 * swapping positions. CreateComponentModel builds a DisplacementComponentModel, and ToString
 * prints the id, type, distance and both flags.
 */
namespace RalveZa
{
    public class DisplacementComponentVO : ComponentVO
    {
        public int distance;
        public bool stop_on_collision;
        public bool swap_position;

        public DisplacementComponentVO()
        {
        }

        public override string ToString()
        {
            return "[" + id + " : " + type + " : " + distance + " : " + stop_on_collision + " : " + swap_position +
                   "]";
        }

        public override ComponentModel CreateComponentModel(ComponentFactory componentFactory)
        {
            return new DisplacementComponentModel(this);
        }
    }
}

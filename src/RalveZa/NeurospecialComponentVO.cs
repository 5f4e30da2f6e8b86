/*
 * Holds an explode_damage_pct value and wraps itself in a NeurospecialComponentModel; the factory
 * argument is unused.
 */
namespace RalveZa{

    public class NeurospecialComponentVO : ComponentVO
    {
        public int explode_damage_pct;

        public NeurospecialComponentVO()
        {
        }

        public override ComponentModel CreateComponentModel(ComponentFactory componentFactory)
        {
            return new NeurospecialComponentModel(this);
        }
    }
}

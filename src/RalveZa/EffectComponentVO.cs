/*
 * Data for an effect component: heal and damage amounts, flags for building, unit, enemy and ally
 * targets, a cooldown length in turns and two further flags. CreateComponentModel wraps it in an
 * EffectComponentModel.
 */
namespace RalveZa{
	public class EffectComponentVO : ComponentVO
	{
		public int heal;

		public int damage;

	    public bool affect_building;

        public bool affect_unit;

        public bool affect_enemy;

        public bool affect_ally;

	    public int cool_down_turns;

	    public bool self_die_on_effect;

        public bool start_with_cool_down;

	    public EffectComponentVO(){}

		public override string ToString ()
		{
			return "[" + id + " : " + type + " : " + heal +" : " + value+ "]";
		}

        public override ComponentModel CreateComponentModel(ComponentFactory componentFactory)
        {
            // The factory argument is not used; the model is built from this data object directly.
            return new EffectComponentModel(this);
        }
	}

}

/*
 * Holds an attack component's settings as public fields. ToString gives a one-line summary of a
 * few of them, and CreateComponentModel wraps the object in an AttackComponentModel.
 */
using System.Collections.Generic;

namespace RalveZa
{
    public class AttackComponentVO : ActionComponentVO
    {
        public int damage;
        public float self_effect;
        public bool cant_die_on_self_effect;
        public bool self_effect_onkill;
        public bool multi_self_effect;
        /// <summary>
        /// Defaults to 1.0 when the config omits the value.
        /// </summary>
        public float pbaoe_damage_pct = 1.0f;
        public string attack_type;
        public List<int> range;
        public List<Point2VO> aoe;
        public float counterattack;
        public string cursor_type;
        public bool can_move_and_act;
        public int attack_quantity;
        public int nr_of_salvos;
        public int pbaoe_charges;
        public bool can_target_buildings;
        public List<ComponentEffectLinkVO> effect_components;
        public bool is_armor_piercing;
        public bool hollowpoint;

        /// <summary>
        /// Leaves every field at its C# default (zero, false or null), except pbaoe_damage_pct,
        /// which starts at 1.0.
        /// </summary>
        public AttackComponentVO()
        {
        }

        public override string ToString()
        {
            // Joins the inherited id, type and value with damage, attack_type and
            // can_move_and_act, separated by " : " inside brackets. A bool prints as True or
            // False, and a null string prints as nothing.
            return "[" + id + " : " + type + " : " + damage + " : " + attack_type + " : " + can_move_and_act + " : " +
                   value + "]";
        }

        /// <summary>
        /// Always creates a new model per call. The factory argument is not used.
        /// </summary>
        public override ComponentModel CreateComponentModel(ComponentFactory componentFactory)
        {
            return new AttackComponentModel(this);
        }
    }
}

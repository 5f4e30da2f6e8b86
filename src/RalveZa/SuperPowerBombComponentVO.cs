/*
 * Bomb super power data that adds unit and building damage, a Point2VO list named aoe and a salvo
 * count. It wraps itself in a SuperPowerBombComponentModel.
 */
using System.Collections.Generic;

namespace RalveZa
{
    public class SuperPowerBombComponentVO : SuperPowerComponentVO
    {
        public int damage;

        public int damage_building;

        public List<Point2VO> aoe;

        public int nr_of_salvos;
        
        public override ComponentModel CreateComponentModel(ComponentFactory componentFactory)
        {
            return new SuperPowerBombComponentModel(this);
        }
    }
}

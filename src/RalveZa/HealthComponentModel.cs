/*
 * Raises the unit's maximum hp by the configured health when attached; attaching again adds it
 * again.
 */
namespace RalveZa
{
    public class HealthComponentModel : ComponentModel
    {
        public int health;

        public HealthComponentModel(HealthComponentVO vo) : base(vo) {
            health = vo.health;
        }

		public override void AttachToUnit(UnitModel unit)
		{
			base.AttachToUnit(unit);
			unit.hpMax += health;
		}
    }
}

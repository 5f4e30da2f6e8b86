/*
 * Pairs a unit with a single component result that belongs to that unit.
 */
namespace RalveZa {
	public class ComponentResultForUnit {

		public UnitModel unit;
		public ComponentResult componentResult;

		public ComponentResultForUnit (UnitModel unit, ComponentResult componentResult) {
			this.unit = unit;
			this.componentResult = componentResult;
		}
	}
}

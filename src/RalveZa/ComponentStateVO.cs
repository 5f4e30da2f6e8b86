/*
 * Empty base type for the state snapshots that ComponentModel pushes and pops.
 */
namespace RalveZa {
	public class ComponentStateVO {

		public ComponentStateVO ()	{

		}
	}
}

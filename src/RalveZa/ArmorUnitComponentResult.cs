/*
 * Component result carrying an armor charge count, typed as ComponentType.ARMOR.
 */
namespace RalveZa
{
	public class ArmorUnitComponentResult : ComponentResult
	{
		public int armorCharges;

		public override ComponentType componentType
		{
			get
			{
				return ComponentType.ARMOR;
			}
		}

		public ArmorUnitComponentResult()
		{
		}
	}
}

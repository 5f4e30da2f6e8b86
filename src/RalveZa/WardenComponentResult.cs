namespace RalveZa
{
	/// <summary>
	/// A hit that a warden took in place of the unit it protects.
	/// </summary>
	public class WardenComponentResult : ComponentResult
	{
		public UnitModel protectedUnit;
		public UnitModel wardenUnit;

		override public ComponentType componentType { get { return ComponentType.WARDEN; } }
	}
}

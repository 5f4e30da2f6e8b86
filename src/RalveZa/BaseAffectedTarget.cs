namespace RalveZa
{
	/// <summary>
	/// This is the base class for AffectedTarget, for abilities like Ward that target does not need that smart thing
	/// </summary>
	public class BaseAffectedTarget
	{
		public UnitModel targetUnit;
		public BuildingModel targetBuilding;
		public PlayerStateModel targetOwner;
		public TileModel targetTile;
	}
}

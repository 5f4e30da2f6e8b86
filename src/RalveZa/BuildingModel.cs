namespace RalveZa
{
	/// <summary>
	/// A building stands as the terrain of its tile. Its hit points, owner-side abilities and super
	/// powers live on its building unit.
	/// </summary>
	public class BuildingModel : TerrainModel
	{
		public BuildingModel(TerrainVO vo, UnitModel associatedUnitBuilding) : base(vo)
		{
			this.associatedUnitBuilding = associatedUnitBuilding;
		}

		public UnitModel associatedUnitBuilding { get; private set; }

		public bool isLoot
		{
			get { return associatedUnitBuilding.isLoot; }
		}

		/// <summary>
		/// The building unit is saved with the same owner index as the building.
		/// </summary>
		public override TerrainStateVO ToStateVO(int ownerIndex)
		{
			TerrainStateVO vo = base.ToStateVO(ownerIndex);
			vo.unitBuildingState = associatedUnitBuilding.ToStateVO(ownerIndex);
			return vo;
		}

		/// <summary>
		/// Owner and position are set by the factory; this restores the building unit's state.
		/// </summary>
		public void FromStateVO(TerrainStateVO vo)
		{
			uid = vo.uid;
			associatedUnitBuilding.FromStateVO(vo.unitBuildingState);
		}
	}
}

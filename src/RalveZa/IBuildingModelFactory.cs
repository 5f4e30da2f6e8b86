namespace RalveZa
{
	/// <summary>
	/// Builds buildings, with their building unit, from saved terrain state.
	/// </summary>
	public interface IBuildingModelFactory : IGamePieceModelFactory<BuildingModel>
	{
		BuildingModel CreateBuildingModel(TerrainStateVO buildingState);
	}
}

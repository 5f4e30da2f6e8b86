namespace RalveZa
{
	/// <summary>
	/// Terrain catalogue entry. A building's entry names the terrain left when it is destroyed.
	/// </summary>
	public class TerrainVO : IIdentifiable
	{
		public string id { get; set; }

		public string type;

		public bool isABuilding;

		public string destroyed_tile_id;
	}
}

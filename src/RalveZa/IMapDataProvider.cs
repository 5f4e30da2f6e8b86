namespace RalveZa
{
	/// <summary>
	/// Map catalogue.
	/// </summary>
	public interface IMapDataProvider : IMatchDataProvider<MapVO>
	{
	}
}

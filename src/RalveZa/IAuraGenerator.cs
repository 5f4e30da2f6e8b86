namespace RalveZa
{
	/// <summary>
	/// A component whose effect reaches the tiles around its unit, up to its longest range.
	/// </summary>
	public interface IAuraGenerator
	{
		PlayerStateModel GetOwner();
		TileModel GetCurrentTile();
		int GetLongestRange();
	}
}

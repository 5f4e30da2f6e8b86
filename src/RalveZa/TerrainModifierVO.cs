namespace RalveZa
{
	/// <summary>
	/// Entry of a unit's vision terrain list.
	/// </summary>
	public class TerrainModifierVO
	{
	}
}

namespace RalveZa
{
	/// <summary>
	/// A tag and the quantity of it a player must hold.
	/// </summary>
	public class PrerequisiteTagVO
	{
		public string id;
		public int quantity;
	}
}

namespace RalveZa
{
	/// <summary>
	/// The context that a UI should run in.
	/// </summary>
	public enum UITargetContext
	{
		/// <summary>
		/// Values are pinned explicitly, so reordering the members does not change them.
		/// </summary>
		UI		= 0,
		Match	= 1
	}
}

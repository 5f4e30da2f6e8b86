namespace RalveZa
{
		
	public enum Team
	{
		None,
		Ally,
		Enemy,
		Neutral
	}

	public enum Orientation
	{
		PORTRAIT,
		LANDSCAPE
	}

	/// <summary>
	/// Denotes the type of movement that the unit will use to move across terrain
	/// </summary>
	[System.Flags]
	public enum UnitMovementType
	{
		/// <summary>
		/// Flags combine bitwise. For example, Ground | Sea is 5, and None (0) means no movement
		/// type.
		/// </summary>
		None = 0,
		Ground = 1 << 0,
		Air = 1 << 1,
		Sea = 1 << 2,
		// The names some views read the same flags under.
		NONE = None,
		air = Air,
		sea = Sea
	}
}

namespace RalveZa
{
	public enum MatchGridLayer
	{
		/// <summary>
		/// The values are implicit, 0 to 4.
		/// </summary>
		Default,		// Set to board (Tiles General Layer) General Tiles
		SeaUnits,		// Set to player:
		Path,			// Set to hiveMind:
		Loot,			// Set to board (Units General Layer) Units except loot, ie. bomb, mine... Includes Sea units
		GroundUnit 		// Set to placeable.Land Units

	}
}

namespace RalveZa
{
	/// <summary>
	/// Delegate that takes unit collection button data and returns nothing.
	/// </summary>
	public delegate void TierProgressionUnitInfo(UnitCollectionButtonData buttonData);
}

namespace RalveZa.BattleCore
{
	public enum PreDataFormatType
	{
		/// <summary>
		/// Numbering starts at 1, so a zero value matches no member.
		/// </summary>
		Bin = 1,
		Txt = 2,
		// The names the data loaders read the same formats under.
		bytes = Bin,
		json = Txt
	}
}

namespace RalveZa.BattleCore
{
	public enum PreDataFormatType
	{
		/// <summary>
		/// Numbering starts at 1, so a zero value matches no member.
		/// </summary>
		Bin = 1,
		Txt = 2
	}
}

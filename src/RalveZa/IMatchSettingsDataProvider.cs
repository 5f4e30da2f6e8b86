namespace RalveZa
{
	/// <summary>
	/// Match settings catalogue.
	/// </summary>
	public interface IMatchSettingsDataProvider : IMatchDataProvider<MatchSettingsVO>
	{
	}
}

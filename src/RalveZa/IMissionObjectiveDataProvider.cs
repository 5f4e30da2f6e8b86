namespace RalveZa
{
	/// <summary>
	/// Mission objective catalogue.
	/// </summary>
	public interface IMissionObjectiveDataProvider : IMatchDataProvider<MissionObjectiveVO>
	{
	}
}

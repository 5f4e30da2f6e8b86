using System.Collections.Generic;

namespace RalveZa
{
	/// <summary>
	/// Unit catalogue, with a blank model per unit id and a lookup from skin id to its unit and
	/// visual.
	/// </summary>
	public interface IUnitDataProvider : IMatchDataProvider<UnitVO>
	{
		Dictionary<string, UnitModel> allUnitModels { get; }
		Dictionary<string, UnitModel> allSensos { get; }
		Dictionary<string, KeyValuePair<UnitModel, string>> skinVisualLookup { get; }
		UnitVO GetUnitVOForClassAndLevel(string unitClass, int level);
	}
}

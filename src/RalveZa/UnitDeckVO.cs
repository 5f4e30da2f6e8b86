using System.Collections.Generic;

namespace RalveZa
{
	/// <summary>
	/// A player's deck: the senso, unit and super power classes taken into a match.
	/// </summary>
	public class UnitDeckVO
	{
		public string id;
		public string deckName;
		public List<string> sensoClasses;
		public List<string> unitClasses;
		public List<string> supers;

		public UnitDeckVO()
		{
		}

		public UnitDeckVO(List<string> sensoClasses, List<string> unitClasses, List<string> supers)
		{
			// Each deck keeps its own lists: decks made from one template change apart.
			this.sensoClasses = new List<string>(sensoClasses);
			this.unitClasses = new List<string>(unitClasses);
			this.supers = new List<string>(supers);
		}
	}
}

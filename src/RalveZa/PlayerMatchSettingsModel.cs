/*
 * Wraps one player's settings VO, sharing its deck and class-to-data-ref map; selectedColorIndex
 * is not read from the VO but assigned by MatchModel's color chaining.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa
{
	public class PlayerMatchSettingsModel
	{
		public PlayerMatchSettingsModel(PlayerMatchSettingsVO vo)
		{
			this.vo = vo;
			this.unitDeck = vo.deck;
			this.unitClassIdToUnitDataRefs = vo.unitClassIdToUnitDataRefs;
		}

		public PlayerMatchSettingsVO vo { get; private set; }

		public UnitDeckVO unitDeck { get; private set; }

		public long selectedColorIndex { get; set; }

		public Dictionary<string,string> unitClassIdToUnitDataRefs { get; private set; }
	}
}

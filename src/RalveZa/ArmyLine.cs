/*
 * Keeps one skin id per unit class id for an army, converts it to and from a 'class:skin,' string,
 * and finds a skin's class by scanning the static unitData provider, which must be assigned before
 * AddUnitSkinId(string) or GetUnitClassIdFromUnitSkinId runs.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace RalveZa
{
	public class ArmyLine
	{
		/// <summary>
		/// Keyed by class id, so a second skin for the same class replaces the first.
		/// </summary>
		private Dictionary<string, string> unitSkinIds;

		public static IUnitDataProvider unitData;

		public ArmyLine()
		{
			unitSkinIds = new Dictionary<string, string>();
		}

		/// <summary>
		/// Returns the field itself, so changes made by the caller alter this army line.
		/// </summary>
		public Dictionary<string, string> GetUnitSkinIds()
		{
			return unitSkinIds;
		}

		public void AddUnitSkinId(string unitSkinId)
		{
			string unitClassId = GetUnitClassIdFromUnitSkinId(unitSkinId);
			unitSkinIds[unitClassId] = unitSkinId;
		}

		public void AddUnitSkinId(string unitClassId, string unitSkinId)
		{
			unitSkinIds[unitClassId] = unitSkinId;
		}

		public void ClearUnitSkinId(string unitClassId)
		{
			// The class key stays, so ContainsUnitClassId is still true afterwards.
			unitSkinIds[unitClassId] = string.Empty;
		}

		public override string ToString()
		{
			return string.Format("[ArmyLine: \n{0}]", string.Join("\n", unitSkinIds.Select(kv=>string.Format("{0}: {1}", kv.Key, kv.Value)).ToArray()));
		}

		public string GenerateSerializedArmyLineString()
		{
			// Each entry ends with a comma, e.g. {Tank: t1} gives 'Tank:t1,'.
			string serializedArmyLine = string.Empty;
			foreach (KeyValuePair<string, string> pair in unitSkinIds)
			{
				serializedArmyLine += pair.Key + ":" + pair.Value + ",";
			}
			return serializedArmyLine;
		}

		public static ArmyLine StringToArmyLine(string armyString)
		{
			ArmyLine returnArmyLine = new ArmyLine();
			string[] classesAndUnits = armyString.Split(',');
			// Needs two or more parts; 'Tank:t1,' splits into 'Tank:t1' and an empty part, which
			// the length check below drops.
			if (classesAndUnits.Length > 1)
			{
				for (int i = 0; i < classesAndUnits.Length; ++i)
				{
					string[] classAndUnit = classesAndUnits[i].Split(':');
					if (classAndUnit.Length == 2)
					{
						returnArmyLine.AddUnitSkinId(classAndUnit[0], classAndUnit[1]);
					}
				}
			}
			return returnArmyLine;
		}

		public string UnitForClass(string unitClass)
		{
			if (unitSkinIds.ContainsKey(unitClass))
			{
				return unitSkinIds[unitClass];
			}
			return string.Empty;
		}

		public bool ContainsUnitSkinId(string unitSkinId)
		{
			return unitSkinIds.ContainsValue(unitSkinId);
		}

		public bool ContainsUnitClassId(string unitClassId)
		{
			return unitSkinIds.ContainsKey(unitClassId);
		}

		public bool GetUnitSkinIdForUnitClassId(string unitClassId, out string unitSkinId)
		{
			return unitSkinIds.TryGetValue(unitClassId, out unitSkinId);
		}

		public static string GetUnitClassIdFromUnitSkinId(string unitSkinId)
		{
			// The first unit whose visual_ids holds the skin decides the class.
			foreach (UnitVO unit in unitData)
			{
				if (unit.visual_ids != null && unit.visual_ids.ContainsKey(unitSkinId)) //Not all units have visual skins, such as the portrait, and therefore would return null
				{
					return unit.unit_class;
				}
			}
			BattleCoreLogger.Error("No class found for skinId: " + unitSkinId);
			return string.Empty;
		}
	}
}

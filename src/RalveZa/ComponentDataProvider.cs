/*
 * Loads component records from every manifest matching its id pattern, using a custom converter so
 * each entry can deserialize to its concrete type. Superpower components are also kept in a side
 * list, which GetComponentByTypeAndLevel searches by type and upgrade level.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalveZa
{
	public class ComponentDataProvider : MatchDataProvider<ComponentVO>, IComponentDataProvider
	{
		public const string SUPERPOWER_PREFIX = "superpower";
		public List<SuperPowerComponentVO> allSuperPowerVOs { get; private set; }
		
		public ComponentDataProvider()
		{
			allSuperPowerVOs = new List<SuperPowerComponentVO>();
		}

		public SuperPowerComponentVO GetComponentByTypeAndLevel(string type, int level)
		{
			return allSuperPowerVOs.FirstOrDefault(comp => comp.type == type && comp.upgrade_level == level);
		}
		
		/// <summary>
		/// Runs once per manifest, so allSuperPowerVOs grows with each file. Any exception,
		/// including a failed cast of a superpower-prefixed entry, is logged and null is returned.
		/// </summary>
		protected override List<ComponentVO> ParseData(string serializedData)
		{
			try
			{
				ComponentConverter converter = new ComponentConverter();
				List<ComponentVO> components = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ComponentVO>>(serializedData, converter);

				// initialize the data with all the superpower components.
				allSuperPowerVOs.AddRange(components.Where((comp => comp.type.StartsWith(SUPERPOWER_PREFIX))).ToList().Cast<SuperPowerComponentVO>());
				
				return components;
			}
			catch (Exception e)
			{
				BattleCoreLogger.Error(e);
				return null;
			}
		}

		protected override string GetDataId()
		{
			return "component-*";
		}

		protected override DataLoadMethod GetDataLoadMethod()
		{
			return DataLoadMethod.MultipleItemsPerManifest;
		}
	}
}

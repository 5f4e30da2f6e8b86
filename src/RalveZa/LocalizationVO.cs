/*
 * Holds localization entries as a map from a string key to a string array.
 */
using System.Collections.Generic;
namespace RalveZa
{
	public class LocalizationVO
	{
		public Dictionary<string, string[]> localizationData;
	}
}

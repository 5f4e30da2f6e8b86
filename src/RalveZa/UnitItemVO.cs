using System.Collections.Generic;
namespace RalveZa
{
	/// <summary>
	/// Stores bonus components as a comma-terminated list in data.
	/// </summary>
	public class UnitItemVO : ItemVO
	{
		/// <summary>
		/// Returns true when data is not empty.
		/// </summary>
		public bool IsDataSet()
		{
			return !string.IsNullOrEmpty(data);
		}

		public void AddBonusComponent(string componentId)
		{
			// Example: adding "a" then "b" gives "a,b,".
			data = data + componentId + ",";
		}

		public List<string> GetBonusComponents()
		{
			// The trailing comma yields an empty last entry, and null data throws.
			List<string> list = new List<string>(data.Split(','));
			return list;
		}
	}
}

/*
 * Pairs a type name with a path string; both start null.
 */
namespace RalveZa
{
	public class UnitDataTypeVO
	{
		public string type;
		public string path;

		public UnitDataTypeVO ()
		{
		}

	}
}

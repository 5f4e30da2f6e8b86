namespace RalveZa
{
	/// <summary>
	/// A row of a table section. The row comes first, as TableViewController builds it.
	/// </summary>
	public class IndexPath
	{
		public int row;
		public int section;

		public IndexPath(int row, int section)
		{
			this.row = row;
			this.section = section;
		}
	}
}

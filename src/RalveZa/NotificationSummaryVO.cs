/*
 * Data record pairing a type string with an integer total.
 */
namespace RalveZa
{
	public class NotificationSummaryVO
	{
		public string type;

		public int total;
	}
}

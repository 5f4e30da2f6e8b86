/*
 * Sends one analytics record to a single network.
 */
namespace RalveZa
{
		public interface IAnalyticsNetworkService
		{
				void SendRecord(AnalyticsRecord analyticsRecord, bool forceSend);
		}
}

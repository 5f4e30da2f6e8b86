/*
 * Routes analytics records to the networks set in the filter flags, either by adding or by
 * sending, with the same fields as AnalyticsRecordMessage.
 */
namespace RalveZa
{
		public interface IAnalyticsService
		{
				void AddRecord(AnalyticsRecord analyticsRecord, EAnalyticsRecordFilter filter, bool forceSend, AnalyticsMessageTypeFilter typeFilter);

				void SendRecord(AnalyticsRecord analyticsRecord, EAnalyticsRecordFilter filter, bool forceSend, AnalyticsMessageTypeFilter typeFilter);
		}
}

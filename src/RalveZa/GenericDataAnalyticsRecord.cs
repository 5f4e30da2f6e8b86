/*
 * Packs a record type and a free-form dictionary into one analytics record, which CreateAndSend
 * hands straight to AnalyticsService.Send with the caller's filters.
 */
using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// An event of any type with any data.
    /// </summary>
    public class GenericDataAnalyticsRecord : AnalyticsRecord
    {
        public Dictionary<string, object> data;

        public GenericDataAnalyticsRecord(string recordType, Dictionary<string, object> data)
            : base(recordType)
        {
            // The dictionary is stored as given, not copied, so later changes by the caller show
            // in the record.
            this.data = data;
        }

        public static void CreateAndSend(string recordType, Dictionary<string, object> data, EAnalyticsRecordFilter filter, bool forceSend, AnalyticsMessageTypeFilter typeFilter)
        {
            AnalyticsService.Send(new GenericDataAnalyticsRecord(recordType, data), filter, forceSend, typeFilter);
        }
    }
}

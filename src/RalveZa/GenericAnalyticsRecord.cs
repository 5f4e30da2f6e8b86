/*
 * Wraps an analytics event type in a record and sends it through AnalyticsService in one call.
 */
namespace RalveZa
{
    /// <summary>
    /// An event with nothing to it but its type.
    /// </summary>
    public class GenericAnalyticsRecord : AnalyticsRecord
    {
        /// <summary>
        /// The base record gets the enum member's name as text, so renaming a member changes that
        /// string.
        /// </summary>
        public GenericAnalyticsRecord(EGenericAnalyticsRecordType recordType)
            : base(recordType.ToString())
        {
        }

        public static void CreateAndSend(EGenericAnalyticsRecordType recordType, EAnalyticsRecordFilter filter, bool forceSend, AnalyticsMessageTypeFilter typeFilter)
        {
            AnalyticsService.Send(new GenericAnalyticsRecord(recordType), filter, forceSend, typeFilter);
        }
    }
}

/*
 * Sends a crash analytics record carrying the error detail from GetErrorDetail, with the Misc
 * message type. A null or empty detail ends the command with nothing sent and without retaining
 * it. When a record is sent, the command is retained after sending.
 */
namespace RalveZa
{
    using strange.extensions.command.impl;

    public class SendRecoveredCrashInfoCommand : Command
    {
        [Inject]
        public IAnalyticsService analyticsService { get; set; }

        public override void Execute()
        {
            string errorDetail = GetErrorDetail();
            if (!string.IsNullOrEmpty(errorDetail))
            {
                AnalyticsRecord record = new CrashAnalyticsRecord(errorDetail);
                analyticsService.SendRecord(record, EAnalyticsRecordFilter.Turbo, true, AnalyticsMessageTypeFilter.Misc);
                Retain();
            }
        }

        private string GetErrorDetail()
        {
            return string.Empty;
        }
    }
}

/*
 * Sends a MatchLoadAnalyticsRecord with the fixed COMPLETE state to the analytics service, using
 * the Turbo filter and the LoadEvents message type.
 */
namespace RalveZa
{
    using strange.extensions.command.impl;

    public class SendMatchLoadCompleteAnalyticsCommand : Command
    {
        [Inject]
        public IAnalyticsService analyticsService { get; set; }

        public override void Execute()
        {
            AnalyticsRecord record = new MatchLoadAnalyticsRecord(MatchLoadAnalyticsState.COMPLETE);
            analyticsService.SendRecord(record, EAnalyticsRecordFilter.Turbo, true, AnalyticsMessageTypeFilter.LoadEvents);
        }
    }
}

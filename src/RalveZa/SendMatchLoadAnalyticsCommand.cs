/*
 * Wraps the injected match-load state in a MatchLoadAnalyticsRecord and sends it to the analytics
 * service with the Turbo filter and the LoadEvents message type.
 */
namespace RalveZa
{
    using strange.extensions.command.impl;

    public class SendMatchLoadAnalyticsCommand : Command
    {
        [Inject]
        public IAnalyticsService analyticsService { get; set; }

        [Inject]
        public MatchLoadAnalyticsState state { get; set; }

        public override void Execute()
        {
            AnalyticsRecord record = new MatchLoadAnalyticsRecord(state);
            analyticsService.SendRecord(record, EAnalyticsRecordFilter.Turbo, true, AnalyticsMessageTypeFilter.LoadEvents);
        }
    }
}

/*
 * Builds an AppLoadAnalyticsRecord from the injected state and record data and sends it to the
 * analytics service with the Turbo filter and the LoadEvents message type.
 */
namespace RalveZa
{
    using strange.extensions.command.impl;

    public class SendAppLoadAnalyticsCommand : Command
    {
        [Inject]
        public IAnalyticsService analyticsService { get; set; }

        [Inject]
        public AppLoadAnalyticsParam param { get; set; }

        public override void Execute()
        {
            AnalyticsRecord record = new AppLoadAnalyticsRecord(param.state, param.recordData);
            analyticsService.SendRecord(record, EAnalyticsRecordFilter.Turbo, true, AnalyticsMessageTypeFilter.LoadEvents);
        }
    }
}

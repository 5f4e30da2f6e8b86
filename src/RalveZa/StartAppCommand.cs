/*
 * Builds and sends one generic session record through the static CreateAndSend helper each time
 * the command executes.
 */
namespace RalveZa
{
    using UnityEngine;
    using strange.extensions.command.impl;

    /// <summary>
    /// Sends the session-start analytics record.
    /// </summary>
    public class StartAppCommand : Command
    {
        [Inject]
        public IAnalyticsService analyticsService { get; set; }

        public override void Execute()
        {
            // Passes false where the app_foreground and app_background records pass true.
            GenericAnalyticsRecord.CreateAndSend(EGenericAnalyticsRecordType.session, EAnalyticsRecordFilter.Turbo, false, AnalyticsMessageTypeFilter.LoadEvents);
        }
    }
}

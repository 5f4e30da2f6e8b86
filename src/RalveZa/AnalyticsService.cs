using System;
using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// Hands analytics records to the back ends their filter names. A record goes out only when
    /// its kind of event is switched on in the game properties, or when it is forced. AddRecord
    /// holds a record back until the next SendRecord, which sends it along.
    /// </summary>
    public class AnalyticsService : IAnalyticsService
    {
        /// <summary>
        /// Names this run of the app in every record and at login.
        /// </summary>
        public static readonly string _guidToken = Guid.NewGuid().ToString();

        static AnalyticsService current;

        [Inject(EAnalyticsNetworkService.Turbo)]
        public IAnalyticsNetworkService turboAnalytics { get; set; }

        readonly List<AnalyticsRecordMessage> heldRecords = new List<AnalyticsRecordMessage>();

        public AnalyticsService()
        {
            current = this;
        }

        /// <summary>
        /// Sends through the analytics service of the running app; before there is one the record
        /// is logged and dropped.
        /// </summary>
        public static void Send(AnalyticsRecord analyticsRecord, EAnalyticsRecordFilter filter, bool forceSend, AnalyticsMessageTypeFilter typeFilter)
        {
            if (current == null)
            {
                Logger.Warn("No analytics service for a '" + analyticsRecord.type + "' record");
                return;
            }
            current.SendRecord(analyticsRecord, filter, forceSend, typeFilter);
        }

        public void AddRecord(AnalyticsRecord analyticsRecord, EAnalyticsRecordFilter filter, bool forceSend, AnalyticsMessageTypeFilter typeFilter)
        {
            heldRecords.Add(new AnalyticsRecordMessage { analyticsRecord = analyticsRecord, filter = filter, forceSend = forceSend, typeFilter = typeFilter });
        }

        public void SendRecord(AnalyticsRecord analyticsRecord, EAnalyticsRecordFilter filter, bool forceSend, AnalyticsMessageTypeFilter typeFilter)
        {
            AddRecord(analyticsRecord, filter, forceSend, typeFilter);
            var messages = new List<AnalyticsRecordMessage>(heldRecords);
            heldRecords.Clear();
            foreach (AnalyticsRecordMessage message in messages)
            {
                if (message.forceSend || IsEnabled(message.typeFilter))
                {
                    Deliver(message);
                }
            }
        }

        void Deliver(AnalyticsRecordMessage message)
        {
            // Turbo is the only back end with a service; the others are external SDKs that
            // receive nothing here.
            if ((message.filter & EAnalyticsRecordFilter.Turbo) != 0)
            {
                turboAnalytics.SendRecord(message.analyticsRecord, message.forceSend);
            }
        }

        static bool IsEnabled(AnalyticsMessageTypeFilter typeFilter)
        {
            switch (typeFilter)
            {
                case AnalyticsMessageTypeFilter.LoadEvents:
                    return GameProperties.analyticsLoadEvents;
                case AnalyticsMessageTypeFilter.Buttons:
                    return GameProperties.analyticsButtons;
                case AnalyticsMessageTypeFilter.Network:
                    return GameProperties.analyticsNetwork;
                case AnalyticsMessageTypeFilter.Triggers:
                    return GameProperties.analyticsTriggers;
                case AnalyticsMessageTypeFilter.SyncMode:
                    return GameProperties.analyticsSyncMode;
                default:
                    return GameProperties.analyticsMisc;
            }
        }
    }
}

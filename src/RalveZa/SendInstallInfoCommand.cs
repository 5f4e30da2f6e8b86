/*
 * Sends an install analytics record once per device, guarded by a flag kept in PlayerPrefs.
 * Unity's GetInt returns 0 for a missing key, so the first run passes the check. The flag is set
 * to 1 before the record is built and sent, so later runs skip this even if sending fails. Source,
 * campaign and creative come from the three private helpers.
 */
namespace RalveZa
{
    using UnityEngine;
    using strange.extensions.command.impl;

    public class SendInstallInfoCommand : Command
    {
        private const string PLAYER_PREFS_KEY_INSTALL_ANALYTICS_SENT = "install_analytics_sent";

        [Inject]
        public IAnalyticsService analyticsService { get; set; }

        public override void Execute()
        {
            if(PlayerPrefs.GetInt(PLAYER_PREFS_KEY_INSTALL_ANALYTICS_SENT) == 0)
            {
                PlayerPrefs.SetInt(PLAYER_PREFS_KEY_INSTALL_ANALYTICS_SENT, 1);

                string source = GetSource();
                string campaign = GetCampaign();
                string creative = GetCreative();
                AnalyticsRecord record = new InstallAnalyticsRecord(source, campaign, creative);
                // Sent with the Turbo filter and the LoadEvents message type, like the other load
                // analytics commands.
                analyticsService.SendRecord(record, EAnalyticsRecordFilter.Turbo, true, AnalyticsMessageTypeFilter.LoadEvents);
            }
        }

        private string GetSource()
        {
            return string.Empty;
        }

        private string GetCampaign()
        {
            return string.Empty;
        }

        private string GetCreative()
        {
            return string.Empty;
        }
    }
}

namespace RalveZa
{
    /// <summary>
    /// The app's first start, with where the player came from.
    /// </summary>
    public class InstallAnalyticsRecord : AnalyticsRecord
    {
        public string source;
        public string campaign;
        public string creative;

        public InstallAnalyticsRecord(string source, string campaign, string creative)
            : base("install")
        {
            this.source = source;
            this.campaign = campaign;
            this.creative = creative;
        }
    }
}

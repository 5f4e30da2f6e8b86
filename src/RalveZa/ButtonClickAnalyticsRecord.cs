namespace RalveZa
{
    /// <summary>
    /// A button pressed, named by its place in the UI.
    /// </summary>
    public class ButtonClickAnalyticsRecord : AnalyticsRecord
    {
        public string button_id;

        public ButtonClickAnalyticsRecord(string buttonId)
            : base("button_click")
        {
            button_id = buttonId;
        }
    }
}

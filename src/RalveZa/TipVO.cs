using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// A loading-screen tip: its text (a localization key) and the tags that pick where it shows.
    /// </summary>
    public class TipVO
    {
        public string body;
        public List<string> tag_ids;
    }
}

namespace RalveZa
{
    /// <summary>
    /// An achievement event and how many times it happened.
    /// </summary>
    public class EventVO
    {
        public string event_id;
        public int total;
    }
}

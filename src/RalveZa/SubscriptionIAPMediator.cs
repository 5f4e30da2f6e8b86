namespace RalveZa
{
    /// <summary>
    /// Mediates SubscriptionIAPView, whose signals and data nothing in the files names.
    /// </summary>
    public class SubscriptionIAPMediator : ListenerMediator
    {
        [Inject]
        public SubscriptionIAPView view { get; set; }
    }
}

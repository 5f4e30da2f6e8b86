namespace RalveZa
{
    /// <summary>
    /// Mediates GachaDailyQuestView, whose signals and data nothing in the files names.
    /// </summary>
    public class GachaDailyQuestMediator : ListenerMediator
    {
        [Inject]
        public GachaDailyQuestView view { get; set; }
    }
}

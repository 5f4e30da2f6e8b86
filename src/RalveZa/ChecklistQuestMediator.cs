namespace RalveZa
{
    /// <summary>
    /// Mediates ChecklistQuestView, whose signals and data nothing in the files names.
    /// </summary>
    public class ChecklistQuestMediator : ListenerMediator
    {
        [Inject]
        public ChecklistQuestView view { get; set; }
    }
}

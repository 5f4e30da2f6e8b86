namespace RalveZa
{
    /// <summary>
    /// Mediates PracticeMatchView, whose signals and data nothing in the files names.
    /// </summary>
    public class PracticeMatchMediator : ListenerMediator
    {
        [Inject]
        public PracticeMatchView view { get; set; }
    }
}

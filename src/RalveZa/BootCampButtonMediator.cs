namespace RalveZa
{
    /// <summary>
    /// Mediates BootCampButtonView, whose signals and data nothing in the files names.
    /// </summary>
    public class BootCampButtonMediator : ListenerMediator
    {
        [Inject]
        public BootCampButtonView view { get; set; }
    }
}

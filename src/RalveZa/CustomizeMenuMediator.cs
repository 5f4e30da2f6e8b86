namespace RalveZa
{
    /// <summary>
    /// Mediates CustomizeMenuView, whose signals and data nothing in the files names.
    /// </summary>
    public class CustomizeMenuMediator : ListenerMediator
    {
        [Inject]
        public CustomizeMenuView view { get; set; }
    }
}

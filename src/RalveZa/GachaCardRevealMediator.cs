namespace RalveZa
{
    /// <summary>
    /// Mediates GachaCardRevealView, whose signals and data nothing in the files names.
    /// </summary>
    public class GachaCardRevealMediator : ListenerMediator
    {
        [Inject]
        public GachaCardRevealView view { get; set; }
    }
}

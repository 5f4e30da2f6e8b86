namespace RalveZa
{
    /// <summary>
    /// Mediates BattleButtonStateView, whose signals and data nothing in the files names.
    /// </summary>
    public class BattleButtonStateMediator : ListenerMediator
    {
        [Inject]
        public BattleButtonStateView view { get; set; }
    }
}

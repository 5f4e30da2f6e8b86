/*
 * Mediator for the battle type menu; it registers only the base listeners.
 */
namespace RalveZa
{
	public class BattleTypeMenuMediator : ListenerMediator
	{
		[Inject]
		public BattleTypeMenuView view { get; set; }

		protected override void RegisterListeners()
		{
			base.RegisterListeners();
		}
	}
}

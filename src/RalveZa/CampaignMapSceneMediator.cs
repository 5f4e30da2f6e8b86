/*
 * Mediator bound to the campaign map scene view; it registers only the base listeners.
 */
namespace RalveZa
{
	public class CampaignMapSceneMediator : ListenerMediator
	{
		[Inject]
		public CampaignMapSceneView view { get; set; }

		protected override void RegisterListeners ()
		{
			base.RegisterListeners ();
		}
	}
}

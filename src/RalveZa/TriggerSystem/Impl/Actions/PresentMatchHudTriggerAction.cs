/*
 * Shows the match HUD by dispatching its signal with no arguments. The action ends immediately and
 * does not wait for the HUD to appear.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
	[ TriggerActionAttribute ( "PresentMatchHud", "Present Match HUD", "UI", "Present the match HUD without deploying a senso.", "    Present the match HUD." ) ]
	public class PresentMatchHudTriggerAction : TriggerAction
	{
		public PresentMatchHudTriggerAction() :
			base() { }
		
		[Inject] public PresentMatchHudSignal presentMatchHudSignal { get; set; }
		
		public override IEnumerator Execute()
		{
			presentMatchHudSignal.Dispatch();
			yield break;
		}
	}
}

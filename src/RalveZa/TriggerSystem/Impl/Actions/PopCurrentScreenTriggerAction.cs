/*
 * Pops the top modal view through the navigation service and finishes in the same step, without
 * waiting for any transition.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
	[ TriggerActionAttribute ( "PopCurrentScreen", "Pop Current screen", "UI", "Pops the current view", "    Pop the current view" ) ]
	public class PopCurrentScreenTriggerAction : TriggerAction
	{
		public PopCurrentScreenTriggerAction() :
			base() { }

		[ Inject ] public INavigationService uiNavigationService { get; set; }
		
		public override IEnumerator Execute()
		{
			uiNavigationService.PopModalView();
			yield break;
		}
	}
}

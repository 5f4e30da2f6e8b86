/*
 * Moves the tier progression screen to a zone by dispatching the int zone id from parameter 0.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
		/// <summary>
		/// Focuse on a zone on the Tier Progression Screen.
		/// </summary>
		[TriggerAction("GoToProgressionScreenZone", "Go to specified zone on Progression Screen", "UI", "Goes to a specific zone on the Progression Screen", "    Go to ({0}) zone on Progression Screen.")]
		public class SetTierProgressionScreenZoneFocusTriggerAction : TriggerAction
		{
				[Inject]
				public INavigationService uiNavigationService { get; set; }

				[TriggerParam(0, "Zone ID")]
				private int zoneId
				{
						get { return GetParamValue<int>(0); }
				}

				[Inject]
				public TierProgressionScreenZoneFocusSignal tierProgressionScreenZoneFocusSignal { get; set; }
		
				public override IEnumerator Execute()
				{
						// The id is sent without any check here, and the action does not wait for
						// the move to finish.
						tierProgressionScreenZoneFocusSignal.Dispatch(zoneId);
				
						yield break;
				}
		}
}

/*
 * Pushes a view onto the navigation stack, popping to the main view first if asked. If the view is
 * already on top, it logs a warning and changes nothing.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions {
	[TriggerActionAttribute("GoToScreen", "Go to screen", "UI",
		"Goes to a specific screen",
		"    Go to ({0}) screen. Will pop to main first: ({1})")]
	public class GoToScreenTriggerAction : TriggerAction {
		[Inject] public INavigationService uiNavigationService { get; set; }

		private ViewId viewId {
			[TriggerParam(0, "View ID")] 
			get { return GetParamValue<ViewId>(0); }
		}

		private bool popToMain {
			[TriggerParam(1, "Pop to main?")]
			get { return GetParamValue<bool>(1); }
		}

		public override IEnumerator Execute() {
			if (uiNavigationService.IsViewOnTop(viewId)) {
				Logger.Warn(viewId + " is already on top. Ignoring.");
				yield break;
			}

			// The on-top check runs before the pop, so a view already on top stays in place even
			// when popToMain is set.
			if (popToMain) {
				uiNavigationService.PopToMain(false);
			}

			uiNavigationService.PushView(viewId, true);
			yield break;
		}
	}
}

/*
 * Blocks UI input while the trigger runs, either globally or through a per-GameObject filter. With
 * no tag, the generic input state is switched off. Otherwise the element is looked up by Unity
 * tag, then by trigger widget id, and installed as an input filter. Both paths poll waitingForUI
 * every frame and restore input once it turns false.
 */
using System.Collections;
using System.Collections.Generic;
using RalveZa.TriggerSystem.Bridge;
using UnityEngine;

namespace RalveZa.TriggerSystem.Impl.Actions {
	// Enable/Disable input on UI
	[TriggerActionAttribute("DisableInput", "DisableInput", "UI",
		"Disable either any parts of UI - all, single element, everything but single element.",
		"    Disables input from UI element with tag ({0}). If exclude ({1}) is specified reverses the action and disables everything but the element."
	)]
	public class DisableInputUIAction : TriggerAction
	{
		[Inject] public IInputService inputService { get; set; }
		[Inject] public UITriggerIDService uiTriggerIDService { get; set; }

		private string uiTag
		{
			[TriggerParam(0, "UI tag")]
			get { return GetParamValue<string>(0); }
		}

		private bool excludeUIElement
		{
			[TriggerParam(1, "Exclude UI element")]
			get { return GetParamValue<bool>(1); }
		}

		bool waitingForUI;
		GameObject uiGO;

		public override IEnumerator Execute()
		{
			waitingForUI = true;

			if (string.IsNullOrEmpty(uiTag))
			{
				yield return StartCoroutine(DisableAllUIInput());
			}
			else
			{
				// Tag lookup comes first, with the widget id service as a fallback. If both fail,
				// a warning is logged and no filter is set.
				uiGO = GameObject.FindGameObjectWithTag(uiTag);
				if (uiGO == null)
				{
					uiGO = uiTriggerIDService.GetWidgetByID(uiTag);
				}

				if (uiGO == null)
				{
					Logger.Warn("DisableInput couldn't find UI element with tag: " + uiTag);
					yield break;
				}

				inputService.SetInputFilter(InputFilter);
				while (waitingForUI)
				{
					yield return null;
				}
				inputService.ClearCurrentFilter();
			}

			yield break;
		}

		private IEnumerator DisableAllUIInput()
		{
			inputService.SetInputState(false, InputStateFlags.Generic);
			while (waitingForUI)
			{
				yield return null;
			}
			inputService.SetInputState(true, InputStateFlags.Generic);
		}

		private bool InputFilter(GameObject go)
		{
			// Returns true for uiGO alone when exclude is false, and for every object except uiGO
			// when exclude is true.
			return excludeUIElement ? go != uiGO : go == uiGO;
		}
	}
}

/*
 * A trigger action with no parameters that asks the injected tutorial service to drop a tutorial
 * message, then completes at once.
 */
using System.Collections;
using UnityEngine;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
	/// <summary>
	/// Removes only the most recent tutorial message.
	/// </summary>
	[TriggerAction("RemoveTutorialMessage", "Remove last tutorial message", "UI", "Removes last tutorial message.", "    Remove last tutorial message.")]
	public class RemoveTutorialMessage : TriggerAction
	{
		[Inject]
		public IUITutorialService uiTutorialService { get; set; }

		public override IEnumerator Execute()
		{
			uiTutorialService.RemoveTutorialMessage();
			// Ends the coroutine on its first step without waiting.
			yield break;
		}
	}
}

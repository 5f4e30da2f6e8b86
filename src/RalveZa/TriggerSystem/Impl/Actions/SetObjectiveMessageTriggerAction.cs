/*
 * Shows a formatted message through the brick speech signal for a given duration. The message from
 * parameter 0 is formatted with the number from parameter 3 and dispatched together with the
 * duration from parameter 1.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
		/// <summary>
		/// Set a message for the momentum bar.
		/// </summary>
		[TriggerAction("SetObjectiveMessage", "Set Message under momentum bar", "UI", "Set Message under momentum bar.", "    Sets the message under the momentum bar.")]
		public class SetObjectiveMessageTriggerAction : TriggerAction
		{
				[Inject]
				public BrickSetSpeechSignal brickSetSpeechSignal { get; set; }

				[TriggerParam(0, "Message")]
				private string message
				{
						get { return GetParamValue<string>(0); }
				}
				[TriggerParam(1, "Duration")]
				private float duration
				{
						get { return GetParamValue<float>(1); }
				}
				[TriggerParam(2, "Excited")]
				private bool excited
				{
						get { return GetParamValue<bool>(2); }
				}

				[TriggerParam(3, "Number")]
				private int number
				{
						get { return GetParamValue<int>(3); }
				}

				public override IEnumerator Execute()
				{
						// The number is converted to text before formatting, so the message
						// receives it as a string; for example, 3 becomes "3".
						string formattedText = Localization.Format(message, number.ToString());

						brickSetSpeechSignal.Dispatch(new BrickSpeechParams(formattedText, duration));

						yield break;
				}
		}
}

/*
 * Shows or hides the tile grid by dispatching bool parameter 0 on the grid visibility signal, then
 * ends in the same step.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
	/// <summary>
	/// Execute SetTileGridVisibility trigger action.
	/// </summary>
	[TriggerAction("SetTileGridVisibility", "Set tile grid visibility", "Tile", "Sets the tile grid visibility", "    Set the state of the tile grid visibility to ({0}).")]
	public class SetTileGridVisibilityTriggerAction : TriggerAction
	{
		[Inject]
		public SetGridTileVisibilitySignal setGridTileVisibilitySignal {get; set;}
			
		[TriggerParam(0, "Visible?")]
		private bool gridVisibility
		{
			get { return GetParamValue<bool>(0); }
		}

		public override IEnumerator Execute()
		{
			// The current grid state is not read here, so dispatching the same value again still
			// sends a signal.
			setGridTileVisibilitySignal.Dispatch(gridVisibility);
			yield break;
		}
	}
}

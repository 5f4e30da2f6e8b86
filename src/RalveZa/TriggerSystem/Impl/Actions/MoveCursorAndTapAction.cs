/*
 * Simulates a tap on a tile by dispatching the tile-selected signal with the tile parameter, so
 * whatever listens for tile selection reacts. The action completes in the same step without
 * waiting for those listeners.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
	[ TriggerActionAttribute ( "MoveCursorAndTap", "Tap tile", "Tile", "Taps a tile as if the user.", "    Tap ({0})." ) ]
	public class MoveCursorAndTapAction : TriggerAction
	{
		public MoveCursorAndTapAction() :
			base() { }
		
		[ Inject ] public TileSelectedSignal tileSelectedSignal { get; set; } 

		[ TriggerParam ( 0, "Tile" ) ] private TileModel tile { get { return GetParamValue <TileModel> ( 0 ); } }
		
		public override IEnumerator Execute()
		{
			tileSelectedSignal.Dispatch ( tile );
			yield break;
		}


	}
}

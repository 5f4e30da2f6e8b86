/*
 * Colors a set of tiles through the grid view singleton. Each tile in the collection has its theme
 * reset by uid before the given highlight color is applied, and all tiles are painted within a
 * single step.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;
using UnityEngine;

namespace RalveZa.TriggerSystem.Impl.Actions
{
	[ TriggerActionAttribute ( "PaintTiles", "Paint tiles", "Tile", "Paints tiles with given color.", "    Paint ({0}) ({1})" ) ]
	public class PaintTileTriggerAction : TriggerAction
	{
		public PaintTileTriggerAction() :
			base() { }

		[ TriggerParam ( 0, "Tile collection" ) ] private TileModelCollection tiles { get { return GetParamValue <TileModelCollection> ( 0 ); } }
		
		[ TriggerParam ( 1, "Color" ) ] private Color tileColor { get { return GetParamValue <Color> ( 1 ); } }
		
		public override IEnumerator Execute()
		{
			GridView gridView = GridView.Instance;
			foreach ( TileModel tile in tiles )
			{
				gridView.ResetThemeByUid ( tile.uid, true);
				gridView.HackySparkEditorOnlySetHighlight ( tile.uid, tileColor );
			}
			yield break;
		}


	}
}

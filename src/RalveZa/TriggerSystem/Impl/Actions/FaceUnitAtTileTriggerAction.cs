/*
 * Finds the UnitView on the unit's GameObject and turns it towards the tile over 0.2 seconds. The
 * trigger waits for the turn to finish before continuing.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;
using UnityEngine;

namespace RalveZa.TriggerSystem.Impl.Actions {
	[TriggerActionAttribute("FaceUnitAtTile", "Face unit at tile", "Unit",
		"Makes a unit face towards the given tile.",
		"    Turn unit: ({0}) to face: ({1})")]
	public class FaceUnitAtTileTriggerAction : TriggerAction
	{
		[Inject] public IGameObjectService<UnitModel> unitGameObjectService { get; set; }

		UnitModel unit
		{
			[TriggerParam(0, "Unit")]
			get { return GetParamValue<UnitModel>(0); }
		}

		TileModel tile
		{
			[TriggerParam(1, "Tile to face")]
			get { return GetParamValue<TileModel>(1); }
		}

		public override IEnumerator Execute()
		{
			var unitView = unitGameObjectService.GetGameObject(unit).GetComponent<UnitView>();
			yield return StartCoroutine(unitView.FaceTowards(tile, 0.2f));
			yield break;
		}
	}
}

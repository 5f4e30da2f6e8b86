/*
 * Lists PvP maps as cells, taking each cell's id from the map and its name from map data, and
 * loading the MapCell prefab when none is assigned.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RalveZa
{
	public class MapsListViewDataSource : DefaultListViewDataSource<PvpMapVO, MapCellInfo, MapCellView>
	{
		[Inject]
		public IMapDataProvider mapData { get; set; }

		public override void ConfigureList(GameObject parent)
        {
			if(defaultPrefab == null)
				defaultPrefab = Resources.Load<GameObject>("Prefabs/UI/Battles/MapCell");
			base.ConfigureList(parent);
		}
		
		public override List<MapCellInfo> TransformInputToOutputData(List<PvpMapVO> input)
		{
			List<MapCellInfo> outputList = new List<MapCellInfo>();
            
			foreach(PvpMapVO map in input)
			{
				MapCellInfo info = new MapCellInfo();
				info.id = map.id;
				// The map data must hold an entry for every map id.
				info.name = mapData[map.id].name;
				outputList.Add(info);
			}

			return outputList;
		}
	}
}

/*
 * Lists missions as map cells, taking each cell's id straight from the mission's map_id and its
 * name from map data. The MapCell prefab is loaded when none is assigned.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RalveZa
{
	public class PveMapsListViewDataSource : DefaultListViewDataSource<MissionVO, MapCellInfo, MapCellView>
	{
		[Inject]
		public IMapDataProvider mapData { get; set; }

		public override void ConfigureList(GameObject parent)
        {
			if(defaultPrefab == null)
				defaultPrefab = Resources.Load<GameObject>("Prefabs/UI/Battles/MapCell");
			base.ConfigureList(parent);
		}

		public override List<MapCellInfo> TransformInputToOutputData(List<MissionVO> input)
		{
			List<MapCellInfo> outputList = new List<MapCellInfo>();
            
			foreach(MissionVO mission in input)
			{
				MapCellInfo info = new MapCellInfo();
				info.id = mission.map_id;
				// The map data must hold an entry for every mission's map_id.
				info.name = mapData[mission.map_id].name;
				outputList.Add(info);
			}

			return outputList;
		}
	}
}

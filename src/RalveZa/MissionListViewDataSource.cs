/*
 * Lists missions as map cells: each mission's map_id is looked up in map data, and the cell takes
 * that map's id and name. The MapCell prefab is loaded when none is assigned.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RalveZa
{
	public class MissionListViewDataSource : DefaultListViewDataSource<MissionVO, MapCellInfo, MapCellView>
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
				// The map data must hold an entry for every mission's map_id.
				MapVO map = mapData[mission.map_id];
				MapCellInfo info = new MapCellInfo();
				info.id = map.id;
				info.name = map.name;
				outputList.Add(info);
			}

			return outputList;
		}
	}
}

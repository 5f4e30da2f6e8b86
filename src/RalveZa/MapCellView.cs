/*
 * Fills a map-selection cell with the map's name and keeps its id in mapId; the focused-button
 * accessor caches its component lookup.
 */
using System;
using UnityEngine;

namespace RalveZa
{
	public class MapCellInfo
	{
		public string id;
		public string name;
	}
	
	public class MapCellView : CellView<MapCellInfo>
	{
		public LocalizedLabel mapNameLabel;
		public UITexture mapTexture;
		
		[NonSerialized]
		public string mapId;
		
		UIButtonFocused _focusedButton;
		public UIButtonFocused focusedButton
		{
			get
			{
				if (_focusedButton == null)
				{
					_focusedButton = GetComponent<UIButtonFocused>();
				}
				
				return _focusedButton;
			}
		}
		
		[Inject]
		public IBundledTexturesLibrary bundledTextureLibrary { get; set; }

		public override void Init(MapCellInfo map)
		{
			// A null map or an empty id returns before mapId is set, leaving earlier values in
			// place.
			if (map == null || string.IsNullOrEmpty(map.id))
			{
				return;
			}

			mapId = map.id;
			
			if (mapNameLabel != null)
			{
				mapNameLabel.SetLabel(map.name);
			}

			if (mapTexture != null)
			{
				mapTexture.mainTexture = null;
			}
		}
	}
}

using System.Collections.Generic;
using UnityEngine;
namespace RalveZa
{
	/// <summary>
	/// Asset bundling the map texture entries.
	/// </summary>
	public class MapTextureLibraryBundle : ScriptableObject
	{
		public List<MapTextureItemVO> textureItemVOs;
	}
}

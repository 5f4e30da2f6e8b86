using System.Collections.Generic;
using UnityEngine;

namespace RalveZa
{
	/// <summary>
	/// Unity asset holding the list of rarity themes.
	/// </summary>
	public class RarityLibraryBundle : ScriptableObject
	{
		public RarityLibraryBundle() {}
		public List<RarityVO> rarityVOs;
	}
}

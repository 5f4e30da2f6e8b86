/*
 * Serializable, inspector-edited effect settings: a locator, prefab paths for a normal and an
 * alternative effect, and an audio key. DamageFxInfoVO adds an optional damage range.
 */
using UnityEngine;

namespace RalveZa
{
	[System.Serializable]
	public class FxInfoVO
	{
		[ChildTransformProperty("*locator*")]
		public Transform		locator;
		[AssetResourcePathProperty("Assets/Resources/Prefabs/Effects", ".prefab")]
		public string 			effectPath; 
		[AssetResourcePathProperty("Assets/Resources/Prefabs/Effects", ".prefab")]
		public string 			altEffectPath;
		[AudioKeyHashProperty]
		public int				audioKey; 
	}

	[System.Serializable]
	public class DamageFxInfoVO : FxInfoVO
	{
		public bool useDamageRange; 
		public Vector2 damageRange = new Vector2(0.3f, 0f); 
	}
}

/*
 * Bundles a loaded effect prefab, its attach locator, audio info and the source FxInfoVO, with no
 * behavior of its own.
 */
using UnityEngine;

namespace RalveZa
{
	public class FxInfo
	{
		public FxInfoVO vo;
		public GameObject effectPrefab;
		public Transform locator;
		public AudioInfoVO audioInfo;

		public FxInfo(FxInfoVO vo, GameObject effectPrefab, Transform locator, AudioInfoVO audioInfo)
		{
			this.vo = vo; 
			this.effectPrefab = effectPrefab; 
			this.locator = locator; 
			this.audioInfo = audioInfo;
		}
	}
}

using System;
using UnityEngine;

namespace RalveZa
{
	[Serializable]
	public class UnitAttackSettingsVO
	{
		public AnimationClip[] 	attackAnimClips;
		public FxInfoVO			attackFX;
		/// <summary>
		/// Hidden in the inspector and kept only for serialized data.
		/// </summary>
		[HideInInspector]
		public float			continuousEffectDuration; // We don't need this field anymore since the attack state will estimate attackDuration

		public int				meleeNumHits;
		public Transform[]			spawnLocators;
	}
}

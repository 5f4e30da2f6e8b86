/*
 * Serializable movement settings: a deploy animation flag and effect, idle and move effects, and
 * speed, acceleration and deceleration limited to inspector ranges.
 */
using System;
using UnityEngine;

namespace RalveZa
{
	[Serializable]
	public class UnitMovementSettingsVO
	{
		public bool		deploysWithAnimation;
		public string 	deployFX;
		public FxInfoVO idelFX;
		public FxInfoVO moveFX;

		[Range(1, 8)]
		[Tooltip("Max Movement Speed (Tiles per second)")]
		public float maxSpeed = 4;
		[Range(1, 32)]
		public float acceleration = 16;
		[Range(1, 32)]
		public float deceleration = 16;
	}
}

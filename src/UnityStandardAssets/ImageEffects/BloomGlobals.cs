/*
 * Holds two public lists, colors and floats, that Unity serializes; no logic.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class BloomGlobals : MonoBehaviour
	{
		public List<Color> filterColors;
		public List<float> falloffs;
	}
}

/*
 * Holds the planet image reference for a tier progression entry.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	public class TierProgressionPlanetView : View
	{
		public BundledImageView planetTexture;

	}
}

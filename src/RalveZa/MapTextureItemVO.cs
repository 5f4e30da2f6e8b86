/*
 * Serializable Unity data grouping a visual id with four Texture2D references and a list of
 * per-tier mission textures.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace RalveZa
{
	[Serializable]
	public class MapTextureItemVO
	{
		public string visualId;

		public Texture2D blurTexture;

		public Texture2D stripTexture;

		public Texture2D smallPlanetTexture;

		public Texture2D largePlanetTexture;

		public List<MissionTextureItemVO> tierTextures;
	}
}

/*
 * Serializable pairing of a mission Texture2D with its visual id.
 */
using System;
using UnityEngine;
namespace RalveZa
{
	[Serializable]
	public class MissionTextureItemVO
	{
		public Texture2D missionTexture;

		public string missionVisualId;
	}
}

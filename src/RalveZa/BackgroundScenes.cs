/*
 * Holds one shared static reference per background scene view, so any code can reach the garage,
 * map, room, home, shop, progression and gacha scenes. Each field stays null until something
 * assigns it.
 */
using UnityEngine;

namespace RalveZa
{
		public static class BackgroundScenes
		{
				public static GarageSceneView 		sensoGarage;
				public static UnitGarageSceneView unitGarage;
				public static CampaignMapSceneView campaignMap;
				public static PvPRoomSceneView 	pvpRoom;
				public static HomeSceneView 		homeScene;
				public static ShopSceneView		shopScene;
				public static ProgressionSceneView	progressionScene;
				public static GachaSceneView		gachaScene;
		}
}

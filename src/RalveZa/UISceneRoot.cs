/*
 * Root of the persistent UI scene. In Awake it publishes itself as instance and copies its
 * inspector-assigned background scene views into the static BackgroundScenes fields. In Start it
 * marks its GameObject to survive scene loads and creates and starts a UISceneContext with itself
 * as the view.
 */
using UnityEngine;
using strange.extensions.context.impl;

namespace RalveZa
{
    public class UISceneRoot : ContextView
    {
        public static UISceneRoot instance { private set; get; }
        public UICamera uiCamera;

        [Header("UI Background Scenes")]
        public Transform uiScenesContainer;

        public GarageSceneView sensoGarageScene;
        public UnitGarageSceneView unitGarageScene;
        public CampaignMapSceneView campaignMapScene;
        public PvPRoomSceneView pvpRoom;
        public HomeSceneView homeScene;
        public ShopSceneView shopScene;
        public ProgressionSceneView progressionScene;
        public GachaSceneView gachaScene;

        void Awake()
        {
            instance = this;

            BackgroundScenes.sensoGarage = sensoGarageScene;
            BackgroundScenes.unitGarage = unitGarageScene;
            BackgroundScenes.campaignMap = campaignMapScene;
            BackgroundScenes.pvpRoom = pvpRoom;
            BackgroundScenes.homeScene = homeScene;
            BackgroundScenes.shopScene = shopScene;
            BackgroundScenes.progressionScene = progressionScene;
            BackgroundScenes.gachaScene = gachaScene;
        }

        void Start()
        {
            // This happens before the context is built, so the context view and this root persist
            // when other scenes load.
            DontDestroyOnLoad(transform.gameObject);
            context = new UISceneContext(this, true);
            context.Start();

        }
    }
}

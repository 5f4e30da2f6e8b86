/*
 * Boots the match scene as a Strange context view. In Awake it publishes itself through the static
 * instance property, then creates and starts a MatchSceneContext with itself as the view. The
 * scene references assigned in the inspector below (services, controllers, views, and effect and
 * UI parents) are therefore reachable from this one object. OnDestroy runs the base teardown
 * before clearing instance.
 */
using strange.extensions.context.impl;
using UnityEngine;
using RalveZa.EntitySelectionSystem;
using RalveZa.Spark.Impl;

namespace RalveZa
{
    public class MatchSceneRoot : ContextView
    {
        /// <summary>
        /// Non-null only between this object's Awake and OnDestroy; code that reads it outside that
        /// window gets null.
        /// </summary>
        public static MatchSceneRoot instance { private set; get; }

        public MatchHudService hudService;
        public PlayerCommandVisualCommandExecutor playerCommandVisualExecutor;
        public MatchUnitGameObjectService unitGameObjectService;
        public PlayerGameObjectService playerGameObjectService;
        public LootGameObjectService lootGameObjectService;
        public BuildingGameObjectService buildingGameObjectService;
        public TerrainGameObjectService terrainGameObjectService;
        public UnitIndicatorsService unitIndicatorsService;
        public UnitThreatRangeService unitThreatRangeService;
        public MatchGridService gridService;
        public SparkAgentService spark;
        public MatchCameraService matchCameraService;
        public MatchTutorialService matchTutorialService;
        public MatchTrackEventVisualService matchTrackEventVisualService;

        [Space(10)]
        public EntitySelectionController entitySelectionController;
        public PlaybackController playbackController;

        [Space(10)]
        public MatchSceneView matchSceneView;
        public TileHighlightsView tileHighlightsView;
        public AuraTileHighlightsView auraTileHighlightsView;
        public TileSelectionView tileSelectionView;
        public HqLaserEffectView hqLaserEffectView;
        public MatchIntroSplitscreen splitscreenIntro;

        [Space(10)]
        public Transform matchUIParent;

        public GameObject triggerData;
        public GameObject triggerContainer;
        public GameObject actionContainer;

        public Transform matchEffectsParent;
        public Transform unitEffectsParent;
        public Transform unitIndicatorsParent;

        private void Awake()
        {
            instance = this;

            context = new MatchSceneContext(this, true);

            context.Start();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Cleared after the base teardown, so instance stays readable while the base OnDestroy
            // runs.
            instance = null;
        }
    }
}

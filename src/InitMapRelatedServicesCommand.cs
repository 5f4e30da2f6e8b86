/*
 * Prepares the services that depend on the match map. The match scene view builds its map first.
 * The two tile highlight views and the grid service then receive the same map model. Finally the
 * camera service runs its post-init and the tutorial service starts. The scene root is reached by
 * casting the MATCH scene's context view to MatchSceneRoot.
 */
using strange.extensions.command.impl;
using RalveZa;

public class InitMapRelatedServicesCommand : Command
{
    [Inject]
    public MatchModel paramMatchModel { get; set; }
    [Inject(NamedInjection.TILE_HIGHLIGHTS_VIEW)]
    public TileHighlightsView tileHighlightsView { get; set; }
    [Inject(NamedInjection.AURA_TILE_HIGHLIGHTS_VIEW)]
    public AuraTileHighlightsView auraTileHighlightsView { get; set; }

    [Inject]
    public IMatchGridService gridService { get; set; }

    [Inject]
    public IMatchCameraService matchCameraService { get; set; }

    public override void Execute()
    {
        var matchSceneRoot = (MatchSceneRoot)GameScene.MATCH.contextView;
        matchSceneRoot.matchSceneView.InitMap();

        var mapModel = paramMatchModel.map;
        tileHighlightsView.Init(mapModel);
        auraTileHighlightsView.Init(mapModel);
        gridService.Init(mapModel);

        // Runs only after the grid service has been given the map model.
        matchCameraService.PostInit();

        matchSceneRoot.matchTutorialService.Init();
    }
}

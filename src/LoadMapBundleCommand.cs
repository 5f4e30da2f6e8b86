/*
 * Loads the match map's prefab bundle by map id. When the bundle arrives, the callback
 * instantiates the map, applies its material and visual settings, limits its lights to three
 * layers, builds the grid at the map's size and hands the map object to the match scene view. The
 * command stays retained from the load request until the callback.
 */
using UnityEngine;
using strange.extensions.command.impl;
using RalveZa;

public class LoadMapBundleCommand : Command
{
    /// <summary>
    /// Edge width passed to GridView.MakeGrid together with the map's width and height.
    /// </summary>
    const float gridTileEdgeWidth = 0.01f;

    [Inject]
    public IBundleService bundleService { get; set; }
    [Inject]
    public IShaderLibraryService shaderLib { get; set; }
    [Inject]
    public IGameObjectService<UnitModel> unitGameObjectService { get; set; }
    [Inject]
    public MatchModel paramMatch { get; set; }

    public override void Execute()
    {
        bundleService.LoadBundle<MapPrefabBundle>(paramMatch.map.id, false, OnBundleLoaded, null);
        // Keeps the command alive until OnBundleLoaded runs and calls Release.
        Retain();
    }

    private void OnBundleLoaded(string name, MapPrefabBundle mapPrefab)
    {
        GameObject map = GameObject.Instantiate(mapPrefab.prefab);
        map.name = name;

        BundledPrefabMaterialSettings materialSettings = map.GetComponent<BundledPrefabMaterialSettings>();
        materialSettings.ApplyMaterialSettings(shaderLib);

        // Modify map lighting to be culled from shadows
        var prefabReferences = map.GetComponent<MapPrefabReferencesContainer>();
        // The lights under the map's lighting object affect only the game.scene, game.units and
        // game.effects layers.
        int cullMask = LayerMask.GetMask("game.scene", "game.units", "game.effects");
        Light[] _lights = prefabReferences.mapLighting.GetComponentsInChildren<Light>();
        foreach(Light _light in _lights)
        {
            _light.cullingMask = cullMask;
        }
      
        // Apply map prefab visual settings
        var visualSettings = map.GetComponent<MapPrefabVisualSettings>();
        visualSettings.Apply();

        GridView.Instance.MakeGrid(paramMatch.map.width, paramMatch.map.height, gridTileEdgeWidth);

        var matchSceneRoot = (MatchSceneRoot)GameScene.MATCH.contextView;
        matchSceneRoot.matchSceneView.SetMapGameObject(map);

        // Ends the retain started in Execute; if the callback never runs, the command is never
        // released.
        Release();
    }
}

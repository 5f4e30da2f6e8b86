/*
 * Builds the scene object for a building model as a coroutine. It loads the unit prefab for the
 * building's visual id and instantiates the base prefab under a container. For HQ buildings it
 * attaches a shared effect prefab that is loaded once from an asset bundle, then it creates the
 * building model under the base's model marker. The base object is registered before a one-frame
 * wait; after the wait the mediator is initialised and the indicators, fade-out timing, layer,
 * owner colour and shadow renderers are set. The private fields cache the effect bundle across
 * calls and coordinate concurrent HQ requests, and the bundle is unloaded when this component is
 * destroyed.
 */
using System.Collections;
using UnityEngine;

namespace RalveZa
{
  public class BuildingGameObjectService : BaseTerrainGameObjectService <BuildingModel>
  {
    public Transform buildingContainer;
    public GameObject basePrefab;
    public string buildingBundleId = "super_building_fx";

    [Inject]
    public IPlayerColorService playerColorService { get; set; }

    [Inject]
    public IUnitPrefabService unitPrefabService { get; set; }

    [Inject]
    public ICurrentMatchService currentMatchService { get; set; }

    [Inject]
    public IBundleService bundleService { get; set; }

    [Inject]
    public IFxService fxService { get; set; }

    [Inject]
    public IMatchPlayers matchPlayers { get; set; }

    /// <summary>
    /// Effect prefab and its bundle, filled by the load callback of the first HQ request and reused
    /// by later HQ buildings.
    /// </summary>
    private GameObject fxBundlePrefab;

    private AssetBundle fxBundleAssetBundle;

    /// <summary>
    /// True from the moment the first HQ request starts loading the bundle until its callback runs;
    /// other HQ requests poll it.
    /// </summary>
    private bool buildingBundleLoadingInprogress;

    private void OnDestroy()
    {
      if (fxBundleAssetBundle != null)
      {
        // Unload(true) also unloads the assets that were loaded from the bundle, not just the
        // bundle itself.
        fxBundleAssetBundle.Unload(true);
      }
    }

    public override IEnumerator CreateNewGameObject(CreateGameObjectRequest <BuildingModel> request)
    {
      BuildingModel buildingModel = request.modelInstance;
      UnitModel unitModel = buildingModel.associatedUnitBuilding;

      string visualId = unitModel.GetVisualId();
      // Loot buildings reuse the loot crystal visual, so both the prefab load and the later
      // CreateUnitInstance use the replaced id.
      if (visualId == "loot_building")
        visualId = "loot_crystal";
      yield return StartCoroutine(unitPrefabService.LoadUnitPrefabCoroutine(visualId));

      GameObject baseGo = Object.Instantiate(basePrefab) as GameObject;
      // Without an explicit owner transform the building goes under the shared building container.
      if (request.ownerTransform == null)
      {
        baseGo.transform.parent = buildingContainer;
      }
      else
      {
        baseGo.transform.parent = request.ownerTransform;
      }
      baseGo.transform.position = request.initialPosition;
      baseGo.transform.localRotation = Quaternion.identity;
      baseGo.transform.localScale = basePrefab.transform.localScale;
      baseGo.SetActive(true);

      BuildingView buildingView = baseGo.GetComponent <BuildingView>();


      if (unitModel.unitClass == "HQ")
      {
        // Either the prefab is already cached or another request is loading it: wait in
        // half-second steps until loading ends, then instantiate the cached prefab. Only a request
        // that finds neither starts the load.
        if (fxBundlePrefab != null || buildingBundleLoadingInprogress)
        {
          while (buildingBundleLoadingInprogress)
          {
            yield return new WaitForSeconds(0.5f);
          }

          GameObject fxGo = GameObject.Instantiate(fxBundlePrefab) as GameObject;
          fxGo.transform.parent = buildingView.modelMarker;
        }
        else
        {
          // The flag is set before LoadBundle so that HQ requests arriving during the load take
          // the waiting branch. For this building the effect is instantiated inside the callback,
          // not here.
          buildingBundleLoadingInprogress = true;
          bundleService.LoadBundle <FXPrefabBundle>(buildingBundleId, true, (bundleId, fxBundle) =>
            {
              fxBundlePrefab = fxBundle.prefab;
              fxBundleAssetBundle = fxBundle.assetBundle;
              buildingBundleLoadingInprogress = false;

              GameObject fxGo = GameObject.Instantiate(fxBundlePrefab) as GameObject;
              fxGo.transform.parent = buildingView.modelMarker;
            });
        }
      }

      GameObject buildingGO = unitPrefabService.CreateUnitInstance(visualId, buildingView.modelMarker);

      UnitEffectView effectView = fxService.SetupFXOnBuilding(baseGo,
                                                              buildingGO,
                                                              buildingView,
                                                              unitModel.owner.id != matchPlayers.localPlayer.id);
      effectView.PlayStartEffects();

      //make it invisisble until it is injected
      buildingGO.SetActive(false);

      buildingView.modelGameObject = buildingGO;

      // Registration happens before the end-of-frame wait, so the base service already holds the
      // object while this coroutine is suspended.
      AddGameObject(buildingModel, baseGo);
      request.createdGameObject = baseGo;

      yield return new WaitForEndOfFrame();

      BuildingMediator buildingMediator = baseGo.GetComponent <BuildingMediator>();
      buildingMediator.Init(buildingModel);

      buildingView.SetVisibility(request.initialVisibility);
      buildingGO.SetActive(true);   //It's needed because units with start busy can have animation which should be shown
      //otherwise they are always at first frame of animation

      buildingView.unitIndicator.UpdateAllIndicators(unitModel.hp);
      buildingView.unitIndicator.UpdateVipIndicator(unitModel.isVip, request.isCurrentPlayer);
      buildingView.unitIndicator.SetUnitIndicatorVisible(request.initialVisibility);

      UnitPrefabSettings unitPrefabSettings = buildingGO.GetComponent <UnitPrefabSettings>();
      // Fade-out timing comes from the death settings on the instantiated model, not from the base
      // prefab.
      buildingView.SetBuildingFadeoutTime(unitPrefabSettings.deathSettings.unitFadeoutTimeBeforeDeathAnimEnds,
                                          unitPrefabSettings.deathSettings.unitFadeoutSpeed);

      GameObjectUtil.SetLayerRecursive(buildingGO, LayerMask.NameToLayer("game.units"));

      //SetColors
      if (unitModel.owner != PlayerStateModel.NEUTRAL_UNIT_OWNER)
      {
        // Neutral-owned buildings keep the prefab's own colours; any other owner gets its match
        // player colour.
        Color playerColor = playerColorService.GetMatchPlayerColor(currentMatchService.currentMatch, unitModel.owner);
        playerColorService.SetViewColor(buildingGO, playerColor);
      }

      //Shadow control
      int simpleGfx = 0;
      // GFX_SIMPLE counts as 0 when the key is absent. Shadow meshes stay active only when the
      // value is 0, so any non-zero value hides them.
      if (PlayerPrefs.HasKey(PlayerPrefsInt.GFX_SIMPLE.key))
      {
        simpleGfx = PlayerPrefs.GetInt(PlayerPrefsInt.GFX_SIMPLE.key);
      }
      foreach (Renderer shadowMeshRenderer in unitPrefabSettings.visualSettings.shadowMeshRenderers)
      {
        shadowMeshRenderer.gameObject.SetActive(simpleGfx == 0);
      }

    }

    protected override void PrepareForDestruction(BuildingModel key, GameObject goToDestroy)
    {
      BuildingView buildingView = goToDestroy.GetComponent <BuildingView>();

      // Returns the instantiated model, found through the view's prefab settings, to the unit
      // prefab service before the base deactivates the children.
      unitPrefabService.DestroyUnit(buildingView.prefabSettings.gameObject);

      base.PrepareForDestruction(key, goToDestroy);
    }
  }
}

/*
 * Builds the scene object for a unit model as a coroutine. It loads the unit prefab for the visual
 * id, instantiates the base prefab under the owner's player object or an explicit owner transform,
 * creates the model under the view's model marker and sets up effects. After registering the base
 * object and waiting for the end of the frame, it initialises the mediator, indicators, drop
 * shadow, effect prefabs, range, movement and deploy views, layer, colour and graphics options. It
 * then adds one visual per model component and injects and initialises each component visual.
 */
using System.Collections;
using System.Linq;
using System.Text;
using UnityEngine;

namespace RalveZa
{
  public class MatchUnitGameObjectService : GameObjectService <UnitModel>
  {
    public GameObject unitBasePrefab;
    public GameObject dropShadowPrefab;
    public GameObject startTurnEffectPrefab;
    public GameObject healEffectPrefab;
    public GameObject neuromancerCurseEffectPrefab;
    public GameObject neuromancerExplosionEffectPrefab;

    [Inject(GameSceneInjection.INJECTION_BINDER)]
    public strange.extensions.injector.api.ICrossContextInjectionBinder injectionBinder { get; set; }

    [Inject]
    public IUnitPrefabService unitPrefabService { get; set; }

    [Inject]
    public IGameObjectService <PlayerStateModel> playerStateService { get; set; }

    [Inject]
    public IPlayerColorService playerColorService { get; set; }

    [Inject]
    public ICurrentMatchService currentMatchService { get; set; }

    [Inject]
    public IGraphicsOptionsService graphicsOptionsService { get; set; }
    
    [Inject]
    public IFxService fxService { get; set; }

    [Inject]
    public IMatchPlayers matchPlayers { get; set; }

    public override IEnumerator CreateNewGameObject(CreateGameObjectRequest <UnitModel> request)
    {
      UnitModel unitModel = request.modelInstance;

      string visualId = unitModel.GetVisualId();
      yield return StartCoroutine(unitPrefabService.LoadUnitPrefabCoroutine(visualId));

      GameObject unitBaseGO = Object.Instantiate(unitBasePrefab) as GameObject;
      if (request.ownerTransform == null)
      {
        // The owner's player object must already exist in the player state service, since its
        // transform becomes the parent.
        GameObject playerGO = playerStateService.GetGameObject(request.modelInstance.owner);
        unitBaseGO.transform.parent = playerGO.transform;
      }
      else
      {
        unitBaseGO.transform.parent = request.ownerTransform;
      }
      unitBaseGO.transform.position = request.initialPosition;
      unitBaseGO.transform.localRotation = Quaternion.identity;
      unitBaseGO.transform.localScale = unitBasePrefab.transform.localScale;
      unitBaseGO.SetActive(true);

      UnitView unitView = unitBaseGO.GetComponent <UnitView>();

      GameObject unitGO = unitPrefabService.CreateUnitInstance(visualId, unitView.modelMarker);

      // The last argument is true for units not owned by the local player.
      fxService.SetupFXOnUnit(
          unitBaseGO, unitGO, unitView, unitModel.owner.id != matchPlayers.localPlayer.id);

      //make it invisisble until it is injected
      unitGO.SetActive(false);

      unitView.modelGameObject = unitGO;

      // Adds the random idle component only if the model does not already have one.
      NGUITools.AddMissingComponent <UnitRunRandomIdles>(unitGO);

      // Registered before the end-of-frame wait, so the object is retrievable while the rest of
      // the setup is pending.
      AddGameObject(unitModel, unitBaseGO);
      request.createdGameObject = unitBaseGO;

      yield return new WaitForEndOfFrame();

      UnitMediator unitMediator = unitBaseGO.GetComponent <UnitMediator>();
      unitMediator.Init(unitModel);

      unitView.SetVisibility(request.initialVisibility);
      unitGO.SetActive(true); //It's needed because units with start busy can have animation which should be shown otherwise they are always at first frame of animation

      unitView.unitIndicator.UpdateAllIndicators(unitModel.hp);
      unitView.unitIndicator.UpdateVipIndicator(unitModel.isVip, request.isCurrentPlayer);
      unitView.unitIndicator.SetUnitIndicatorVisible(request.initialVisibility);

      CreateDropShadows(unitView);

      unitView.startTurnEffectPrefab = startTurnEffectPrefab;
      unitView.healEffectPrefab = healEffectPrefab;
      unitView.neuromancerCurseEffectPrefab = neuromancerCurseEffectPrefab;
      unitView.neuromancerExplosionEffectPrefab = neuromancerExplosionEffectPrefab;

      UnitPrefabSettings unitPrefabSettings = unitGO.GetComponent <UnitPrefabSettings>();
      unitView.SetUnitFadeoutTime(unitPrefabSettings.deathSettings.unitFadeoutTimeBeforeDeathAnimEnds,
                                  unitPrefabSettings.deathSettings.unitFadeoutSpeed);

      UnitRangeView rangeView = unitBaseGO.GetComponent <UnitRangeView>();
      rangeView.Init(unitModel);

      UnitMovementView movementView = unitBaseGO.GetComponent <UnitMovementView>();
      movementView.Init();

      UnitDeployOrUnloadView deployUnloadView = unitBaseGO.GetComponent <UnitDeployOrUnloadView>();
      deployUnloadView.Init(unitView);

      GameObjectUtil.SetLayerRecursive(unitGO, LayerMask.NameToLayer("game.units"));

      //set colors
      Color playerColor = playerColorService.GetMatchPlayerColor(currentMatchService.currentMatch, unitModel.owner);
      // Colour is applied for every owner; unlike buildings, there is no neutral-owner check here.
      playerColorService.SetViewColor(unitGO, playerColor);

      //Shadow control
      graphicsOptionsService.SetOptionsForUnit(unitGO);

      // The creation coroutine finishes only after all visual components have been added.
      yield return SetupVisualComponents(unitBaseGO, unitGO, unitModel, unitView);
    }

    private IEnumerator SetupVisualComponents(GameObject unitBaseGO, GameObject unitGO, UnitModel unitModel, UnitView unitView)
    {
      // Each AddVisalComponent result is yielded, so components are added one after another;
      // component visuals are injected and initialised only after all of them are added.
      foreach (var component in unitModel.GetComponents())
      {
        yield return unitPrefabService.AddVisalComponent(unitGO, unitView, component);
      }

      foreach (ComponentVisual componentVisual in unitView.componentVisuals)
      {
        // Injection runs first so that the visual's injected members are set before Init runs.
        injectionBinder.injector.Inject(componentVisual);
        componentVisual.Init(unitView, unitBaseGO);
      }
    }

    private void CreateDropShadows(UnitView unitView)
    {
      // Example: a bounding box 1.2 wide and 0.3 deep gives a max of 1.2, clamped to 0.75; a 0.1
      // by 0.1 box gives 0.25. The shadow is scaled uniformly by that value.
      Bounds bounds = unitView.prefabSettings.visualSettings.boundingBox;
      float size = Mathf.Max(bounds.size.x, bounds.size.z);
      size = Mathf.Clamp(size, 0.25f, 0.75f);

      GameObject shadowGO = Object.Instantiate(dropShadowPrefab) as GameObject;
      shadowGO.name = "unit_shadow";
      shadowGO.transform.parent = unitView.effectsContainer.transform;
      shadowGO.transform.localPosition = dropShadowPrefab.transform.localPosition;
      shadowGO.transform.localRotation = dropShadowPrefab.transform.localRotation;
      shadowGO.transform.localScale = Vector3.one * size;
      unitView.dropShadow = shadowGO;
      // The shadow starts disabled.
      unitView.SetDropShadowEnabled(false);
    }

    public override string ToString()
    {
      StringBuilder builder = new StringBuilder();

      // Lists the instance count and then each registered model key on its own line.
      builder.AppendFormat("Instanced Units ({0}): \n - {1}\n", gameObjects.Count, string.Join("\n - ", gameObjects.Keys.Select(k => k.ToString()).ToArray()));
      return builder.ToString();
    }

    protected override void PrepareForDestruction(UnitModel key, GameObject goToDestroy)
    {
      UnitView unitView = goToDestroy.GetComponent <UnitView>();

      unitPrefabService.DestroyUnit(unitView.prefabSettings.gameObject);

      base.PrepareForDestruction(key, goToDestroy);
    }
  }
}

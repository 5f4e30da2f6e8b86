/*
 * Creates loot objects in the match scene. The prefab for the loot's asset linkage is fetched,
 * preloaded on a miss, instantiated under the loot container and registered; optional value and
 * pickup indicators are then added under the shared indicator parent. Drop particles play only
 * while the initializing flag is false; that flag is set through lootInitializingSignal once Init
 * subscribes. The start animation always runs, and the coroutine waits for it.
 */
using System.Collections;
using UnityEngine;

namespace RalveZa
{
  public class LootGameObjectService : GameObjectService <LootModel>
  {
    public GameObject lootIndicatorPrefab;

    public GameObject lootPickupPrefab;

    [SerializeField]
    private Transform m_lootContainer;

    // in order to keep track if we are initializing this particular
    // match, so we're not playing the drop effect and sound:
    private bool m_isInitializing;

    [Inject]
    public LootInitializingSignal lootInitializingSignal { get; set; }

    [Inject]
    public IBundleService bundleService { get; set; }

    [Inject]
    public IUnitPrefabService unitPrefabService { get; set; }

    public override void Init()
    {
      lootInitializingSignal.AddListener(SetMatchInitState);
    }

    public void SetMatchInitState(bool isInitializing)
    {
      m_isInitializing = isInitializing;
    }

    public override IEnumerator CreateNewGameObject(CreateGameObjectRequest <LootModel> request)
    {
      GameObject lootGameObject = null;

      LootVO lootVo = request.modelInstance.vo;
      string lootVisual = lootVo.asset_linkage;

      // A null prefab triggers one preload attempt; if the second lookup still fails, the loot is
      // logged and no object is created or registered.
      GameObject prefab = unitPrefabService.GetLootPrefab(lootVisual);

      if (prefab == null)
      {
        yield return unitPrefabService.PreLoadLoot(lootVisual);

        //try to get prefab again after it has finished preloaded
        prefab = unitPrefabService.GetLootPrefab(lootVisual);

        if (prefab == null)
        {
          Logger.Error("Failed to spawn!!! Missing prefab for loot: " + lootVisual);
          yield break;
        }
      }

      lootGameObject = GameObject.Instantiate(prefab) as GameObject;
      lootGameObject.name = lootVisual;

      lootGameObject.transform.parent = m_lootContainer;
      lootGameObject.SetActive(request.initialVisibility);

      lootGameObject.transform.position = request.initialPosition;

      //maintain held rotation
      lootGameObject.transform.localRotation = prefab.transform.localRotation;

      // Registration happens before the view check, so an object that lacks LootPickupView is
      // still registered and handed back to the caller.
      request.createdGameObject = AddGameObject(request.modelInstance, lootGameObject);

      LootPickupView lootPickupView = lootGameObject.GetComponent <LootPickupView>();

      if (!lootPickupView)
      {
        Logger.Error("Loot is missing lootPickupView: " + lootVisual);
        yield break;
      }

      if (lootVo.use_indicator)
      {
        var lootValueView = this.SpawnIndicatorPrefab(lootIndicatorPrefab, lootGameObject);
        // The value indicator shows the loot's funds as text.
        lootValueView.ShowText(request.modelInstance.vo.funds.ToString());
        lootPickupView.lootValueView = lootValueView;
      }

      if (lootPickupPrefab != null)
      {
        var lootPickupIndicator = this.SpawnIndicatorPrefab(lootPickupPrefab, lootGameObject);
        lootPickupView.lootPickupView = lootPickupIndicator;
      }

      if (!m_isInitializing)
      {
        // The particles run on their own; this coroutine does not wait for them.
        StartCoroutine(lootPickupView.PlayDropParticlesCoroutine());

      }

      yield return StartCoroutine(lootPickupView.PlayStartAnimationCoroutine());
    }

    private UnitPointsPreviewView SpawnIndicatorPrefab(GameObject prefab, GameObject positionReference)
    {
      // Indicators are NGUI children of the scene's indicator parent, placed at the loot's world
      // position rather than parented to the loot.
      Transform parent = MatchSceneRoot.instance.unitIndicatorsParent;
      GameObject lootValueGo = NGUITools.AddChild(parent.gameObject, prefab);
      lootValueGo.transform.position = positionReference.transform.position;
      return lootValueGo.GetComponent <UnitPointsPreviewView>();
    }
  }
}

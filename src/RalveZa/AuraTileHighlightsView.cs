/*
 * Draws per-tile aura highlights over the match grid using pooled prefabs. Init must run first: it
 * records the map size, creates a highlight pool parented under this view, and builds one
 * AuraTileInfo per tile in a flat row-major array. GetTileInfo maps a grid point into that array.
 * UpdateHighlightCoroutine compares a tile's desired highlight type with the type it last showed,
 * despawns the old pooled highlight, and spawns the prefab chosen by GetHighlightPrefab tinted
 * with the neutral player color.
 */
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
  public class AuraTileHighlightsView : View
  {
    public enum AuraTileHighlightType
    {
      None,
      Buff,
      Debuff,
      Multi
    }

    public class AuraInfo
    {
      public TileModelCollection tiles;
    }

    /// <summary>
    /// Per-tile display state: the highlight type last applied, the Animator of the spawned
    /// highlight (null when none is shown) and any update coroutine for the tile.
    /// </summary>
    public class AuraTileInfo
    {
      public AuraTileHighlightType currentHighlightType;
      public Animator animator;
      public Coroutine currentUpdateCoroutine;

      public int tileIndex { get; private set; }
      public Point2 pos { get; private set; }

      public AuraTileInfo(int index, Point2 pos)
      {
        this.tileIndex = index;
        this.pos = pos;
      }
    }

    /// <summary>
    /// Both components are constrained to the 0..1 range by the slider attribute.
    /// </summary>
    [MinMaxSlider(0f, 1f)]
    public Vector2 randomDelayDurationMinMax;

    public GameObject buffHighlightPrefab;
    public GameObject debuffHighlightPrefab;
    public GameObject multiHighlightPrefab;

    [Inject]
    public IMatchGridService gridService { get; set; }

    [Inject]
    public IPlayerColorService playerColorService { get; set; }

    [Inject]
    public ICurrentMatchService currentMatchService { get; set; }

    public PlayerStateModel currentPlayer { get; set; }

    // Private fields
    private int mapWidth;
    private int mapHeight;
    private SpawnPool highlightPool;
    private AuraTileInfo[] auraTileInfos;


    public void Init(MapModel map)
    {
      mapWidth = map.width;
      mapHeight = map.height;

      highlightPool = PoolManager.Pools.Create("aura_highlight_pool");
      highlightPool.gameObject.layer = gameObject.layer;
      // The pool group sits under this view, so it moves with the view and is destroyed along with
      // it.
      highlightPool.group.parent = transform;

      auraTileInfos = new AuraTileInfo[mapWidth * mapHeight];

      for (var row = 0; row < mapHeight; row++)
      {
        for (var col = 0; col < mapWidth; col++)
        {
          // Row-major index: on a 10-wide map, column 3 of row 2 is 2 * 10 + 3 = 23, and pos
          // stores (col, row) as (x, y).
          var idx = row * mapWidth + col;
          auraTileInfos[idx] = new AuraTileInfo(idx, new Point2(col, row));
        }
      }
    }

    // --------------------------------------------------------------------------------------------
    public void ShowAuraTiles(List<AuraInfo> activeAuras)
    {
      foreach (var ai in activeAuras)
      {
      }
    }

    public void HideAuraTiles()
    {
      UpdateAllTileStates();
    }


    // ------------------------------------------------------------------------
    private void UpdateAllTileStates()
    {

    }


    private bool GetTileInfo(Point2 pos, out AuraTileInfo highlight)
    {
      // Uses the same row-major formula as Init; only the flat index is bounds-checked against the
      // array, and a value outside it returns false with a null result.
      var idx = pos.y * mapWidth + pos.x;

      if (idx < 0 || idx >= auraTileInfos.Length)
      {
        highlight = null;
        return false;
      }

      highlight = auraTileInfos[idx];
      return true;
    }

    private GameObject GetHighlightPrefab(AuraTileHighlightType t)
    {
      switch (t) {
        case AuraTileHighlightType.Buff:
          return buffHighlightPrefab;

        case AuraTileHighlightType.Debuff:
          return debuffHighlightPrefab;

        case AuraTileHighlightType.Multi:
          return multiHighlightPrefab;

        // None and any other value fall back to the buff prefab.
        default:
          return buffHighlightPrefab;
      }
    }


    private IEnumerator UpdateHighlightCoroutine(AuraTileInfo auraTileInfo)
    {
      Color highlightColor = playerColorService.neutralColor;
      var highlightType = AuraTileHighlightType.None;

      // Don't waste cycles re-updating the tile if the highlight is already correct.
      if (auraTileInfo.currentHighlightType == highlightType) {
        yield break;
      }

      // Remember the current ui state for this tile
      auraTileInfo.currentHighlightType = highlightType;

      // Remove any old highlights
      if (auraTileInfo.animator != null) {
        // Despawning returns the highlight to the pool, and reparenting it under the pool
        // transform undoes the parenting to this view that happens at spawn time.
        highlightPool.Despawn(auraTileInfo.animator.transform);
        auraTileInfo.animator.transform.parent = highlightPool.transform;
        auraTileInfo.animator = null;
      }

      // We're just removing the highlights so get out
      if (highlightType == AuraTileHighlightType.None) {
        yield break;
      }

      // Add the new tile highlight
      Transform highight = highlightPool.Spawn(GetHighlightPrefab(highlightType));
      highight.parent = transform;
      highight.position = gridService.TileToWorld(auraTileInfo.pos);
      highight.localScale = Vector3.one;
      auraTileInfo.animator = highight.GetComponent<Animator>();

      var mr = highight.GetComponentInChildren<MeshRenderer>();
      // Only the RGB comes from the player color; the alpha already on the material's _TintColor
      // is kept, so the prefab's transparency stays as authored.
      highlightColor.a = mr.material.GetColor("_TintColor").a;
      mr.material.SetColor("_TintColor", highlightColor);
    }
  }
}

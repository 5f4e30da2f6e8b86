/*
 * Shows the planned movement path as an arrow on the sibling GridView, plus either a confirm
 * indicator at the destination tile or, for deployments, a targeting arc from the current player's
 * HQ to the target tile. Awake creates the arc from a Resources prefab and sets it to its deploy
 * material state before any update call uses it.
 */
using System;
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
  [RequireComponent(typeof(GridView))]
  public class MovementPathView : View
  {
    private GridView gridView;

    public Animator movementConfirmIndicator;
    public Animator sensoConfirmIndicator;

    // TargetingArc GameObject to be spawned and used when hovering and selecting deploy tiles
    private TargetingArcDisplay deployArc;


    [Inject]
    public IMatchPlayers matchPlayers { get; set; }

    [Inject]
    public IMatchGridService gridService { get; set; }

    [Inject]
    public IAudioService audioService { get; set; }


    protected override void Awake()
    {
      base.Awake();

      gridView = GetComponent<GridView>();

      var go = UnityEngine.Object.Instantiate(Resources.Load<GameObject>( "Prefabs/UI/TargetingArc" ));
      go.GetComponent<Transform>( ).parent = GetComponent<Transform>( );
      deployArc = go.GetComponent<TargetingArcDisplay>( );

      // Initialize for TargetingArc functioning as a Deploy Arc.
      deployArc.SetMaterialState(TargetingArcDisplay.ArcMaterialState.DEPLOY);
    }


    public void UpdateMovementPath(TileModelCollection tiles)
    {
      // Clearing first removes the previous arrow and indicators before the new path is drawn. The
      // last tile marks the destination, so the collection must hold at least one tile.
      HideMovementPath();
      gridView.DrawArrow(tiles, GridView.Themes.Plain);

      TileModel lastTile = tiles[tiles.Count - 1];
      UpdateMovementConfirmIndicator(lastTile.position, false);
    }

    public void UpdateMovementConfirmIndicator(Point2 position, bool isDeploy)
    {
      if (isDeploy)
      {
        // The arc starts half a unit above the HQ's tile and ends on the Path layer of the target
        // tile.
        Vector3 hqPosition = gridService.TileToWorld(matchPlayers.currentPlayer.Hq.currentTile.position) + (Vector3.up * 0.5f);
        Vector3 targetPosition = gridService.TileToWorld(position, MatchGridLayer.Path);
        deployArc.SetWorldPositions(hqPosition, targetPosition);
        deployArc.isAnimating = true;
        // Returning here leaves the move indicator as it was and the arc animating.
        return;
      }
      else
      {
        movementConfirmIndicator.transform.position = gridService.TileToWorld(position, MatchGridLayer.Path);
        movementConfirmIndicator.gameObject.SetActive(true);
      }

      // Only the non-deploy branch reaches this line, which stops any arc left running by an
      // earlier deploy preview.
      deployArc.isAnimating = false;
    }


    public void HideMovementPath()
    {
      gridView.KillArrow();
      HideMovementConfirmIndicator();
    }

    public void HideMovementConfirmIndicator()
    {
      movementConfirmIndicator.gameObject.SetActive(false);
      deployArc.isAnimating = false;
    }
  }
}

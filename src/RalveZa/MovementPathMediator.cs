/*
 * Connects movement-path signals to the movement path view: a tile path redraws the arrow and
 * indicator, a point plus deploy flag repositions the confirm indicator or deploy arc, and the
 * clear signal hides both. Listeners are added through ListenerMediator's RegisterListener after
 * the base registration.
 */
using UnityEngine;

namespace RalveZa
{
  public class MovementPathMediator : ListenerMediator
  {
    [Inject]
    public MovementPathView view { get; set; }

    [Inject]
    public UpdateMovementPathSignal updateMovementPathSignal { get; set; }

    [Inject]
    public UpdateMovementConfirmIndicatorSignal updateMovementConfirmIndicatorSignal { get; set; }

    [Inject]
    public ClearMovementPathSignal clearMovementPathSignal { get; set; }


    protected override void RegisterListeners()
    {
      base.RegisterListeners();

      RegisterListener<TileModelCollection>(
        updateMovementPathSignal,
        view.UpdateMovementPath
      );

      RegisterListener<Point2, bool>(
        updateMovementConfirmIndicatorSignal,
        view.UpdateMovementConfirmIndicator
      );

      RegisterListener(
        clearMovementPathSignal,
        view.HideMovementPath
      );
    }
  }
}

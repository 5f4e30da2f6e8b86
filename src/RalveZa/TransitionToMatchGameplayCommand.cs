/*
 * Unless the camera service disables the controlled camera during turn transitions, cuts to the
 * gameplay shot. It then moves the camera to where the current player's forces are densest on a
 * weighted heat map. Ally units are tried first, and ally buildings are used when no unit peak is
 * found.
 */
using UnityEngine;

namespace RalveZa
{
    public class TransitionToMatchGameplayCommand : strange.extensions.command.impl.Command
    {
        [Inject] public IMatchCameraService matchCameraService { get; set; }
        [Inject] public ICurrentMatchService currentMatchService { get; set; }
        [Inject] public IMatchGridService gridService { get; set; }

        public TransitionToMatchGameplayCommand()
        {
        }

        public override void Execute()
        {
            if(!matchCameraService.disableControlledCameraInTurnTransition)
            {
                // Read before CutToShot, since after the cut the active shot is always Gameplay;
                // the camera animates only if the gameplay shot was already active.
                var animatedMovement = matchCameraService.activeShotId == MatchCameraShotId.Gameplay;
                matchCameraService.CutToShot(MatchCameraShotId.Gameplay, true);
                FocusOnMostPopulatedArea(currentMatchService.currentMatch.state.currentPlayerState, animatedMovement);
            }
        }
        
        private void FocusOnMostPopulatedArea(PlayerStateModel playerState, bool animatedMovement)
        {
            var heatMap = BuildHeatmap(playerState);

            Point2 position;
            // When no peak exists for ally units, the building peak is tried and its result is not
            // checked.
            if(!heatMap.MaxHeatPosition(PlayboardHeatMapProperty.AllyUnits, out position))
            {
                heatMap.MaxHeatPosition(PlayboardHeatMapProperty.AllyBuildings, out position);
            }

            // If neither lookup gave a valid position, the camera is left where it is.
            if(heatMap.IsValidPosition(position))
            {
                var worldPosition = gridService.TileToWorld(position);
                if(animatedMovement)
                {
                    matchCameraService.CenterOnto(new []{ worldPosition });
                }                
                else
                {
                    matchCameraService.SetPositionOnMap(worldPosition);
                }
            }
        }

        public PlayboardHeatMap BuildHeatmap(PlayerStateModel playerState)
        {
            var map = currentMatchService.currentMatch.map;
            var retVal = new PlayboardHeatMap(map.width, map.height);

            foreach (var unit in playerState.units)
            {
                // Senso units weigh 1.4 and other units 1, so one senso unit counts like 1.4
                // ordinary units.
                var multiplier = unit.isSenso ? 1.4f : 1f;
                retVal.Add(unit, false, multiplier);
            }

            foreach (var building in playerState.buildings)
            {
                // Buildings whose id starts with "hq" weigh 1.1; all others weigh 1.
                var multiplier = building.id.StartsWith("hq") ? 1.1f : 1f;
                retVal.Add(building, false, multiplier);
            }

            return retVal;
        }
    }
}

/*
 * Plays the victory presentation when a unit is killed. The camera cuts to a victory shot framed
 * on the killed unit's tile, a sound plays, all lifebars are hidden and a units-destroyed trigger
 * event is dispatched. A coroutine run through the operation executor restores the shot's state
 * one frame later.
 */
using System.Collections;
using UnityEngine;
using strange.extensions.command.impl;
using RalveZa;

public class HQKilledVisualCommand : Command
{
    /// <summary>
    /// Shared by all instances; it is loaded from the audio service on the first playback and
    /// reused after that.
    /// </summary>
    private static AudioInfoVO audioVictory;

    [Inject] public UnitModel unitKilled { get; set; }
    [Inject] public IPlayerCommandResult cmd { get; set; }
    [Inject] public IGameObjectService<UnitModel> unitViewService { get; set; }
    [Inject] public IMatchCameraService matchCameraService { get; set; }
    [Inject] public IUnitIndicatorsService unitIndicatorsService { get; set; }
    [Inject] public IMatchGridService gridService { get; set; }
    [Inject] public IAudioService audioService { get; set; }
    [Inject] public IOperationExecutor executor { get; set; }
    [Inject] public GenericEnumTriggerEventSignal genericEnumTriggerEventSignal { get; set; }

    public override void Execute()
    {
        // Move camera to the lose
        var pos = gridService.TileToWorld(this.unitKilled.currentTile.position, MatchGridLayer.Loot);
        // The shot is set up with the tile position before the camera cuts to it.
        MatchCameraVictoryShot victoryShot = matchCameraService.SelectVictoryShot();
        victoryShot.Setup(pos, matchCameraService);
        matchCameraService.CutToShot(MatchCameraShotId.Victory, false);

        // Play sound
        PlayVictorySound();

        // Hide lifebars
        unitIndicatorsService.HideAllLifebars();

        genericEnumTriggerEventSignal.Dispatch(GenericEnumForTriggerEventEnum.ENUM_UNITS_DESTOYED);

        // Reset camera after hit.
        executor.Execute(RestoreStateCoroutine(victoryShot));
    }

    private IEnumerator RestoreStateCoroutine(MatchCameraVictoryShot victoryShot)
    {
        // Waits one frame before restoring the shot state.
        yield return null;
        victoryShot.RestoreState();
    }

    private void PlayVictorySound()
    {
        // The audio info is fetched only while the cached value is still null.
        audioVictory = audioVictory ?? audioService.GetAudioInfo(2095312505);
        audioService.PlayFX(audioVictory, 1);
    }
}

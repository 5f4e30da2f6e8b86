/*
 * Sends one dispatch that opens or closes a player's score bar shutter. Execute reads parameter 0
 * as the player and parameter 1 as the open flag, passes both to the injected signal, and ends at
 * once without waiting.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    /// <summary>
    /// Changes state of hud score bar shutter.
    /// </summary>
    [TriggerAction("SetHudScoreBarShutterState", "Open/Close shutters", "UI", "Open/Close shutters", "    Open/Close shutters: {0}")]
    public class SetHudScoreBarShutterStateTriggerAction : TriggerAction
    {
        [Inject]
        public HudSetPlayerScoreBarShutterStateSignal hudSetPlayerScoreBarShutterStateSignal { get; set; }

        [TriggerParam(0, "Player")]
        private PlayerStateModel player {
            get { return GetParamValue<PlayerStateModel>(0); }
        }
        
        [TriggerParam(1, "Shutter Open")]
        private bool open
        {
            get { return GetParamValue<bool>(1); }
        }

		public override IEnumerator Execute()
        {
            // Both values are read through GetParamValue when this line runs, so the signal gets
            // the parameters as they stand at that moment.
            hudSetPlayerScoreBarShutterStateSignal.Dispatch(player, open);
            
            yield break;
        }
    }
}

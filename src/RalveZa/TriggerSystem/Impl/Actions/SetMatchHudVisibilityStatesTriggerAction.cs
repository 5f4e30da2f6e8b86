/*
 * Packs bool trigger parameters into a fresh MatchHudVisibilityState and dispatches it, so one
 * trigger sets several match HUD parts in a single signal. Parameter indices follow the
 * placeholders {0} through {6} in the attribute's format string, and each getter reads its own
 * index.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    /// <summary>
    /// Execute match hud visibility state trigger action.
    /// </summary>
    [TriggerAction("SetMatchHudVisibilityStates", "Set Visibility for all match hud elements", "UI", "Sets visibility of all match hud parts", "    Scoreboard: {0}, Info Panel: {1}, Action Panel: {2}, Tappi: {3}, Power Meters: {4}, Player Control: {5}, Surrender Button: {6}")]
    public class SetMatchHudVisibilityStatesTriggerAction : TriggerAction
    {
        [Inject]
        public SetHudVisibilityStateSignal setHudVisibilityState { get; set; }

        [TriggerParam(0, "Scoreboard")]
        private bool scoreBoard
        {
            get { return GetParamValue<bool>(0); }
        }

        [TriggerParam(1, "Info Panel")]
        private bool infoPanel
        {
            get { return GetParamValue<bool>(1); }
        }

        [TriggerParam(2, "Actions Panel")]
        private bool actionPanel
        {
            get { return GetParamValue<bool>(2); }
        }

        /// <summary>
        /// Parameter 3 is labelled Tappi in the editor and is copied into the state's brick field.
        /// </summary>
        [TriggerParam(3, "Tappi")]
        private bool brick
        {
            get { return GetParamValue<bool>(3); }
        }

        /// <summary>
        /// Parameter 4, labelled Power Meters, is copied into the chargeMeter field.
        /// </summary>
        [TriggerParam(4, "Power Meters")]
        private bool chargeMeter
        {
            get { return GetParamValue<bool>(4); }
        }

        [TriggerParam(5, "Player Controls")]
        private bool playerControls
        {
            get { return GetParamValue<bool>(5); }
        }

        [TriggerParam(6, "Surrender Button")]
        private bool surrenderButton
        {
            get { return GetParamValue<bool>(6); }
        }

        public override IEnumerator Execute()
        {
            // A new state object is built on every run, so nothing from an earlier dispatch
            // carries over.
            MatchHudVisibilityState visibilityState = new MatchHudVisibilityState();

            visibilityState.scoreBoard = scoreBoard;
            visibilityState.infoPanel = infoPanel;
            visibilityState.actionPanel = actionPanel;
            visibilityState.brick = brick;
            visibilityState.chargeMeter = chargeMeter;
            visibilityState.playerControls = playerControls;
            
            // The dispatch comes after all assignments, so listeners receive the flags set above
            // in one state object.
            setHudVisibilityState.Dispatch(visibilityState);
            yield break;
        }
    }
}

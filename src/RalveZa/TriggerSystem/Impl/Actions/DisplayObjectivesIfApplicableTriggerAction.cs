/*
 * Shows the objective description on the first turn, but only when the local player is the current
 * player and is a real player. It hides the info bar's action-or-back button, shows the
 * description, and waits for a screen tap or three seconds. It then hides the description, waits
 * one more second, shows the persistent objective goal and restores the button. In every other
 * case it ends at once without changing the UI.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;
using UnityEngine;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    [TriggerActionAttribute("DisplayObjectivesIfApplicable", "Display Objectives", "UI",
        "Displays objectives if applicable.",
        "    Displays the objective ({0}) if applicable.")]
    public class DisplayObjectivesIfApplicableTriggerAction : TriggerAction
    {
        [Inject] public IInputService inputService { get; set; }
        [Inject] public ICurrentMatchService currentMatchService { get; set; }
        [Inject] public IMatchPlayers matchPlayers { get; set; }
        [Inject] public HudToggleObjectiveDescriptionSignal hudToggleObjectiveDescriptionSignal { get; set; }
        [Inject] public HudShowPersistentObjectiveGoalSignal hudShowPersistentObjectiveGoalSignal { get; set; }
        [Inject] public SetInfoBarVisibilitySignal setInfoBarVisibilitySignal { get; set; }
        [Inject] public INavigationService navigationService { get; set; }
        [Inject] public ITapScreenService tapScreenService { get; set; }

        private string text
        {
            [TriggerParam(0, "Text")]
            get { return GetParamValue<string>(0); }
        }

        public override IEnumerator Execute()
        {
            MatchModel currentMatch = currentMatchService.currentMatch;
            PlayerStateModel psm = currentMatch.state.currentPlayerState;

            // Reference comparison: the local player must be the same object as the current player
            // state.
            bool currentPlayerIsViewing = matchPlayers.localPlayer == psm;
            if (!currentPlayerIsViewing)
            {
                yield break;
            }

            // At most 1 covers both turn 0 and turn 1.
            if (currentMatch.state.currentTurn <= 1)
            {
                var player = currentMatch.players.GetPlayer(psm.id);
                if (player.IsRealPlayer)
                {
                    SetInfoBarActionButtonVisible(false);
                    hudToggleObjectiveDescriptionSignal.Dispatch(true);

                    // Continues on a tap, or after 3 seconds if no tap comes.
                    yield return StartCoroutine(tapScreenService.WaitForScreenToBeTappedWithTimeout(3f));

                    hudToggleObjectiveDescriptionSignal.Dispatch(false);
                    yield return new WaitForSeconds(1f);
                    hudShowPersistentObjectiveGoalSignal.Dispatch();
                    SetInfoBarActionButtonVisible(true);
                }
            }
        }

        /// <summary>
        /// Starts from the navigation service's current flags and toggles only ActionOrBack. For
        /// example, flags with ActionOrBack set and visible false clear just that bit, and every
        /// other bit is dispatched unchanged.
        /// </summary>
        private void SetInfoBarActionButtonVisible(bool visible)
        {
            InfoBarVisibilityFlags visibilityFlags = navigationService.infoBarVisibilityFlags;
            if (visible)
            {
                visibilityFlags |= InfoBarVisibilityFlags.ActionOrBack;
            }
            else
            {
                visibilityFlags &= ~InfoBarVisibilityFlags.ActionOrBack;
            }
            setInfoBarVisibilitySignal.Dispatch(visibilityFlags);
        }
    }
}

/*
 * Reads the current match, takes the player state whose turn it is, and fetches that player's
 * model by id. Execute then ends early unless it is the local player's turn. It also ends early
 * unless that player is a real player.
 */
using System.Collections;
using System.Collections.Generic;
using RalveZa;
using RalveZa.TriggerSystem.Bridge;
using RalveZa.TriggerSystem.Impl.Actions;

namespace RalveZa.TriggerSystem.Impl.Actions {

[TriggerAction("ShowSimpleFormatText", "Display simple formatted text", "UI", "Displays text with a single number param.",
        "    Displays ({0}) with ({1}).")]
public class ShowSimpleFormattedTextTriggerAction : TriggerAction {

    [TriggerParam(0, "Text")]
    private string text {
        get { return GetParamValue<string>(0); }
    }

    [TriggerParam(1, "Number")]
    private int num {
        get { return GetParamValue<int>(1); }
    }

    [Inject]
    public ICurrentMatchService currentMatchService { get; set; }
    [Inject]
    public IMatchPlayers matchPlayers { get; set; }

    public override IEnumerator Execute() {
        MatchModel match = currentMatchService.currentMatch;
        PlayerStateModel currentPlayerState = match.state.currentPlayerState;
        // The player model is found through the id of the current turn's state, which ties the
        // turn to its player.
        PlayerModel currentPlayerModel = match.players.GetPlayer(currentPlayerState.id);

        bool isLocalPlayerTurn = matchPlayers.localPlayer == currentPlayerState;

        if (!isLocalPlayerTurn) {
            yield break;
        }

        if (!currentPlayerModel.IsRealPlayer) {
            yield break;
        }
    }
}

}

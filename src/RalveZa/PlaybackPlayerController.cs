using RalveZa.EntitySelectionSystem;
using UnityEngine;


namespace RalveZa
{
    /// <summary>
    /// Replays stored commands for a turn instead of taking input.
    /// </summary>
    public class PlaybackPlayerController : IPlayerController
    {
        [Inject]
        public IPlaybackController playbackController{get;set;}
       
        [Inject]
        public IPlayerCommandService playerCommandService { get; set; }

        public void Start(MatchModel match, PlayerStateModel player){
            //sets the actions that will be stepped
            playerCommandService.SetCommandContainer(match.turnActions);

            // Metadata key marks an AI turn that has not been processed yet; it is played back by
            // running the AI instead of stored commands.
            if(IsFakeAiPlayback(match)){
                //this turn is an AI turn, we gimped it so that it can spark it,
                //but now it needs to be fake spark turn
                playbackController.StartAiPlayback(match.state.currentPlayerState, match);

            }else{
                var currentTurnCommands = match.turnActions.GetTurnCommands( match.state.currentTurn );
                playbackController.StartPlayback(currentTurnCommands);
            }
        }

        //hacky, AI turns are stored locally as ai_turn_needs_processed
        private bool IsFakeAiPlayback(MatchModel match){
            return match.vo.metadata.ContainsKey("ai_turn_needs_processed");
        }

        public void Stop(){
            playbackController.CancelPlayback();
        }
    }
}

/*
 * Hands the turn to the local user's tile and unit selection. Start wraps the match's turn actions
 * as the command container, sets up the unit action system with the selection state machine's
 * blackboard, dispatches the entity setup step, enables touch input and enables the selection
 * controller for the current player. Each completed model command is sent over the battle network
 * while it runs. Stop removes that listener, disables selection and stops the action system.
 */
using System.Collections.Generic;
using RalveZa.EntitySelectionSystem;
using UnityEngine;


namespace RalveZa
{
    public class EntitySelectionPlayerController : IPlayerController
    {
        [Inject]
        public EnableEntitySelectionControllerSignal enableControllerSignal {get;set;}
        
        [Inject]
        public DisableEntitySelectionSignal disableEntitySelectionSignal {get;set;}
        
        [Inject]
        public IPlayerCommandService playerCommandService { get; set; }
        
        [Inject]
        public UnitActionSystemController unitActionSystemController {get;set;}
        
        [Inject]
        public IStateMachine<EntitySelectionBlackboard> entitySelectionStateMachine {get;set;}

        [Inject]
        public SetupEntitiesSignal setupEntitiesSignal { get; set; }

        [Inject]
        public IBattleNetworkMessageService battleNetworkMessageService { get; set; }

        [Inject]
        public IBattleNetworkService battleNetworkService { get; set; }
        
        [Inject]
        public ModelCommandCompleteSignal modelCommandCompleteSignal { get; set; }

        
        public void Start(MatchModel match, PlayerStateModel player){
            modelCommandCompleteSignal.AddListener(OnModelCommandCompleteSignal);

            // The command service gets the wrapper rather than match.turnActions itself, but every
            // call still reaches that same container.
            playerCommandService.SetCommandContainer(new EntitySelectionCommandContainer(match.turnActions));

            //setup all the stuff for selection
            unitActionSystemController.Setup(entitySelectionStateMachine.data);
            //dispatch the step to set up what can be selected
            setupEntitiesSignal.Dispatch();

            EasyTouch.instance.enable = true;
            // The controller is enabled last, only after the action system and the selectable
            // entities are set up.
            enableControllerSignal.Dispatch(match.state.currentPlayerState);
        }

        /// <summary>
        /// This reverses Start in order: first the completion listener, then selection, then the
        /// action system.
        /// </summary>
        public void Stop(){
            //stop listening for all receiver input signals
            modelCommandCompleteSignal.RemoveListener(OnModelCommandCompleteSignal);
                    
            disableEntitySelectionSignal.Dispatch();

            unitActionSystemController.Stop();
        }

        //This is how we Sync (command can come from sender or receiver)
        private void OnModelCommandCompleteSignal(IPlayerCommand playerCommands, IPlayerCommandResult playerCommandResult)
        {
            // Commands are sent only while isRunning is true, and otherwise they stay local.
            if(battleNetworkService.isRunning){
                battleNetworkMessageService.SendPlayerCommand(playerCommands);
            }
        }

        //pretty hacky to have it like this, but it gets the job done
        //simulates a "continuous playback"
        class EntitySelectionCommandContainer : IPlayerCommandContainer{
            /// <summary>
            /// This adapter forwards every IPlayerCommandContainer member unchanged to
            /// innerContainer, so all behavior and stored commands belong to the wrapped container.
            /// </summary>
            private readonly IPlayerCommandContainer innerContainer;

            public EntitySelectionCommandContainer(IPlayerCommandContainer innerContainer)
            {
                this.innerContainer = innerContainer;
            }

            public int totalTurns => innerContainer.totalTurns;

            public void AddCommand(IPlayerCommand command)
            {
                innerContainer.AddCommand(command);
            }

            public void RemoveCommand(IPlayerCommand playerCommand)
            {
                innerContainer.RemoveCommand(playerCommand);
            }

            public T Serialize<T>(IPlayerCommandSerializer<T> serializer)
            {
                return innerContainer.Serialize(serializer);
            }

            public void Deserialize<T>(IPlayerCommandDeserializer<T> deserializer, T data)
            {
                innerContainer.Deserialize(deserializer, data);
            }

            public List<IPlayerCommand> GetTurnCommands(int turnIndex)
            {
                return innerContainer.GetTurnCommands(turnIndex);
            }

            public void Reset()
            {
                innerContainer.Reset();
            }

            public List<IPlayerCommand> GetAllTurnCommands()
            {
                return innerContainer.GetAllTurnCommands();
            }
        }
    }
}

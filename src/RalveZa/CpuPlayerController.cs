/*
 * Drives a computer-controlled turn. It asks the spark agent to think once the HUD turn transition
 * has finished, and it receives each generated command through aiCommandGeneratedSignal. Each
 * command is staged in realCommandToExecute and run by a per-frame state machine in UpdateVisual.
 * Outside CPU or PVE matches, that state machine may first play camera and tile-selection visuals,
 * and may slip in dummy commands from a shared static pool before the real one. When the command
 * service reports completion, aiCommandExecutedSignal tells the agent it may send the next
 * command. Completed model commands are forwarded over the battle network while it runs, and Stop
 * removes the listeners and ends the loop.
 */
using System.Collections.Generic;
using RalveZa.Spark;
using UnityEngine;
using strange.extensions.injector.api;
using System;
using System.Collections;
using System.Linq;

namespace RalveZa
{
    public class CpuPlayerController : IPlayerController
    {
        /// <summary>
        /// These are the phases UpdateVisual steps through for one staged command, and Inactive
        /// means nothing is pending. Several phases can pass in one frame, because the VisualPart1
        /// test is a separate if ahead of the else-if chain.
        /// </summary>
        private enum CommandStateEnum
        {
            Inactive,
            SetupCommand,
            VisualPart1,
            VisualDelayPart1,
            VisualPart2,
            VisualDelayPart2,
            VisualPart3,
            VisualDelayPart3,
            Execute,
            ExecutingWait,
            PostVisualExecute,
        }

        /// <summary>
        /// These values set visualDelayTimer. A create command on an HQ tile gets createTimerStart
        /// plus up to createTimerRandom (0.8 to 1.1 seconds), and a move command gets
        /// moveTimerStart plus up to moveTimerRandom (0.7 to 1.1 seconds). Only the move path
        /// counts the timer down, in VisualDelayPart1.
        /// </summary>
        public static float createTimerStart = 0.8f;
        public static float createTimerRandom = 0.3f;
        public static float moveTimerStart = 0.7f;
        public static float moveTimerRandom = 0.4f;
        /// <summary>
        /// These are the chances, compared against UnityEngine.Random.value, of inserting a dummy
        /// ahead of the real command. dummyCommand1 covers the first slot and dummyCommand2 the
        /// second, so at most two dummies precede any real command.
        /// </summary>
        public static float dummyCommand1 = 0.35f;
        public static float dummyCommand2 = 0.1f;

        [Inject]
        public ISparkAgentService spark { get; set;}

        [Inject]
        public IPlayerCommandService playerCommandService { get; set; }

        [Inject]
        public IMatchHudService matchHudService { get; set; }

        [Inject]
        public IOperationExecutor executor { get; set; }

        [Inject]
        public ICurrentMatchService currentMatchService { get; set; }

        [Inject]
        public IBattleNetworkMessageService battleNetworkMessageService { get; set; }

        [Inject]
        public IBattleNetworkService battleNetworkService { get; set; }

        [Inject]
        public ModelCommandCompleteSignal modelCommandCompleteSignal { get; set; }
        
        [Inject]
        public AICommandGeneratedSignal aiCommandGeneratedSignal { get; set; }

        [Inject]
        public AICommandExecutedSignal aiCommandExecutedSignal { get; set; }

        /// <summary>
        /// This is the match-scope injector, used here to fill the dependencies of the selection
        /// provider.
        /// </summary>
        [Inject (GameSceneInjection.MATCH_INJECTION_BINDER)]
        public ICrossContextInjectionBinder injectionBinder { get; set; }
        
        [Inject]
        public UnitActionSystemController unitActionSystemController { get; set; }
        
        [Inject]
        public IUnitModelFactory unitModelFactor { get; set; }

        [Inject]
        public IOperationExecutor operationExecutor { get; set; }

        [Inject]
        public IMatchCameraService matchCameraService { get; set; }

        [Inject]
        public IMatchTimer matchTimer { get; set; }
        
        [Inject]
        public IMatchPlayers matchPlayers { get; set; }

        [Inject]
        public ExitMatchSignal exitMatchSignal { get; set; }

        [Inject]
        public IGameObjectService<UnitModel> unitViewService { get; set; }

        [Inject]
        public IClientMatchDebuggerService clientMatchDebuggerService { get; set; }

        [Inject]
        public IPlayerControllerHelperService playerControllerHelperService { get; set; }

        [Inject]
        public IInputService inputService { get; set; }

        [Inject]
        public TileSelectedSignal tileSelectedSignal { get; set; }

        [Inject]
        public ShowUnitInfoSignal showUnitInfoSignal { get; set; }

        [Inject]
        public HideUnitInfoSignal hideUnitInfoSignal { get; set; }
        
        [Inject]
        public ShowUnitInfoLootSignal showUnitInfoLootSignal { get; set; }

        [Inject]
        public ISwfPathfinder pathfinder { get; set; }

        /// <summary>
        /// oldStyle sends AI commands straight to the command service with no visuals or dummies.
        /// forceNoDummyCommands keeps the visual state machine but never draws from the dummy pool.
        /// </summary>
        public static bool oldStyle;
        public static bool forceNoDummyCommands;

        private ReceiverEntitySelectionProvider selectionProvider;
        private PlayerStateModel player;
        private MatchModel match;

        //pretty ugly hacky static but will do it for now
        public static List<IPlayerCommand> aiDummyPlayerCommandsHack;

        /// <summary>
        /// This holds the command the agent generated until the SetupCommand phase chooses between
        /// it and a dummy.
        /// </summary>
        private IPlayerCommand realCommandToExecute;
        /// <summary>
        /// UpdateLoop reads this each frame, and setting it ends the coroutine on its next pass.
        /// </summary>
        bool stopUpdateLoop;

        CommandStateEnum commandState = CommandStateEnum.Inactive;
        /// <summary>
        /// This is whatever the state machine is currently showing or executing, real or dummy.
        /// PostVisualExecute clears it, but a dummy does not, so SetupCommand can compare the
        /// previous dummy's unit with the next command's unit.
        /// </summary>
        IPlayerCommand command;
        float visualDelayTimer;

        /// <summary>
        /// executingDummyCommand marks a command that is only shown, never executed.
        /// dummyCommandCounter counts the dummies shown before the current real command and is
        /// reset to 0 for each generated command.
        /// </summary>
        bool executingDummyCommand;
        int dummyCommandCounter;
        bool isCPUorPVEMatch;

        /// <summary>
        /// PostVisualExecute sets this flag, and it decides whether the building opened for a
        /// create command is closed after the following command.
        /// </summary>
        bool wasLastCommandCreateUnit;
        UnitModel lastCreatedUnit;

        /// <summary>
        /// The order matters here. Listeners and the command container are in place before the
        /// delayed think coroutine runs, and the update loop starts at once so it is already
        /// polling when the first command arrives.
        /// </summary>
        public void Start(MatchModel match, PlayerStateModel player)
        {
            this.player = player;
            this.match = match;
            isCPUorPVEMatch = currentMatchService.IsCPUorPVEMatch();
            

            spark.ReInit();
            modelCommandCompleteSignal.AddListener(OnModelCommandCompleteSignal);
            aiCommandGeneratedSignal.AddListener(OnAICommandGenerated);
            SetupEntitySelectionProvider(player);

            //set the container to be what we are iteration in
            playerCommandService.SetCommandContainer(match.turnActions);

            // The wait-then-think coroutine starts after a 0.5 second delay, so the agent is never
            // asked to think before then.
            executor.ExecuteWithDelay(WaitOnHudTurnTransition(), 0.5f);

            StartUpdateLoop();

            // In PVP the local user can still tap tiles during the AI's turn to inspect units,
            // buildings and loot. Stop removes this under the same PVP check.
            if(currentMatchService.IsPVPMatch()){
                //enable input
                EasyTouch.instance.enable = true;
                inputService.SetInputState(true, InputStateFlags.Generic, "MATCH_INPUT_GROUP");
                inputService.SetInputState(true, InputStateFlags.PlayerController, "MATCH_INPUT_GROUP");
                
                tileSelectedSignal.AddListener(OnReceiverSelectedTile);
            }            
        }

        /// <summary>
        /// This is the completion callback passed to spark.Think, and it has no body. Commands are
        /// handled one at a time as they arrive in OnAICommandGenerated.
        /// </summary>
        private void OnAiComplete(List<IPlayerCommand> playerCommands){
        }

        /// <summary>
        /// This reverses Start: PVP input and the tile listener, both signal listeners, the agent,
        /// and finally the update loop, which exits on its next frame.
        /// </summary>
        public void Stop()
        {
            if(currentMatchService.IsPVPMatch()){
                //disable input
                inputService.SetInputState(false, InputStateFlags.PlayerController, "MATCH_INPUT_GROUP");
                inputService.SetInputState(false, InputStateFlags.Generic, "MATCH_INPUT_GROUP");
                
                tileSelectedSignal.RemoveListener(OnReceiverSelectedTile);
            }
            
            modelCommandCompleteSignal.RemoveListener(OnModelCommandCompleteSignal);
            aiCommandGeneratedSignal.RemoveListener(OnAICommandGenerated);

            spark.StopAI();            
            
            StopUpdateLoop();
        }

        /// <summary>
        /// This is the entry point for each command the agent produces. Once a surrender has been
        /// sent, commands are dropped, so no executed signal follows them.
        /// </summary>
        private void OnAICommandGenerated(IPlayerCommand command)
        {
            if(battleNetworkMessageService.haveSendSurrender){
                return;
            }
            
            //tell the model to not kick off visuals
            command.commandExecuterFlags = 18L;

            //check for a move into begin turn which will generate a new unit
            if(wasLastCommandCreateUnit){
                // When the previous command created a unit and this one ends the turn, a
                // walkable-range report for lastCreatedUnit is sent as a debug message before this
                // command runs.
                if(command is EndTurnPlayerCommand){
                    //re-do a walkable tile check (on screen)
                    if(lastCreatedUnit != null){
                        SanityCheckWalkableRange(lastCreatedUnit);
                    }
                }
            }

            //execute
            if (oldStyle)
            {
                //send it to the playerController
                playerCommandService.Execute(command, (playerCommand) =>
                {
                    // On the old-style path, the executed signal is dispatched from the completion
                    // callback itself, with no visual phases.
                    aiCommandExecutedSignal.Dispatch(command);
                }, true);     
            }
            else
            {
                // On the new-style path, the command is only staged here. The update loop picks it
                // up in SetupCommand on its next frame, and the counter reset lets up to two
                // dummies precede it.
                realCommandToExecute = command;
                commandState = CommandStateEnum.SetupCommand;
                dummyCommandCounter = 0;
            }

        }

        /// <summary>
        /// Builds a text report for the unit and sends it as one DebugMessage over the battle
        /// network, changing no game state. It copies the walkable tiles, drops the start tile,
        /// drops every tile holding any unit, then asks the pathfinder about each tile that is
        /// left.
        /// </summary>
        private void SanityCheckWalkableRange(UnitModel unit){
            string message = string.Empty;

            // The tiles are copied so that the removals below leave unit.activeRange.walkableTiles
            // untouched.
            List<TileModel> unitRange = new List<TileModel>(unit.activeRange.walkableTiles);

            //remove the start tile
            unitRange.Remove(unit.currentTile);

            // If the unit's own tile was the only walkable one, a short report is sent and the
            // path checks are skipped.
            if(unitRange.Count == 0){
                message += "There is no walkable tiles!!!\n";
                battleNetworkService.SendMessage( new BattleNetworkMessage(BattleNetworkMessageType.DebugMessage, message, -1));
                return;
            }

            //remove all enemy tiles
            List<TileModel> enemyTiles = new List<TileModel>();
            // Occupied tiles are gathered first and removed in a second loop, so unitRange is not
            // changed while it is being indexed.
            for(int i=0;i < unitRange.Count;++i){
                var tile = unitRange[i];
                if(tile.unit != null){
                    enemyTiles.Add(tile);
                }
            }
            for(int i=0;i < enemyTiles.Count;++i){
                var tile = enemyTiles[i];
                unitRange.Remove(tile);
                message += "Remove tile with unit: " + tile + "\n";
            }

            message += "Walkable tile count is: " + unitRange.Count + "\n";

            //check if the tiles out of path range
            for(int i=0;i < unitRange.Count;++i){
                var tile = unitRange[i];
                var path = pathfinder.FindValidPath(unit.currentTile, tile, unit, -1);

                // A null path is reported as not walkable, and any other result as walkable.
                // Either way the tile stays in the report.
                if(path == null){
                    //out of range 
                    message += "Tile is NOT walkable!!!: " + "from: " + unit.currentTile + " , to: " + tile + "\n";
                }else{
                    message += "Tile is walkable!!!: " + "from: " + unit.currentTile + " , to: " + tile + "\n";
                }
            }

            battleNetworkService.SendMessage( new BattleNetworkMessage(BattleNetworkMessageType.DebugMessage, message, -1));
        }

        //This is how we Sync
        private void OnModelCommandCompleteSignal(IPlayerCommand playerCommand, IPlayerCommandResult playerCommandResult)
        {
            // Every completed model command is sent to the other side, not only AI ones. When
            // isRunning is false, nothing is sent.
            if(battleNetworkService.isRunning){
                battleNetworkMessageService.SendPlayerCommand(playerCommand);
            }
        }

        /// <summary>
        /// This coroutine waits frame by frame until the HUD is visible and its turn transition is
        /// fully hidden. It then initializes the action system managers and starts the agent.
        /// </summary>
        private IEnumerator WaitOnHudTurnTransition(){
            var hudView = matchHudService.hudView;
            while(!hudView.presentableView.isVisible)
                yield return null;
            var turnTransitionView = hudView.turnTransitionView;
            while(turnTransitionView.presentable.state != PresentState.Hidden)
                yield return null;

            
            //this is here because sometimes the UC is created before the HUD view is created
            unitActionSystemController.InitManagers(true);

            //do a last minute check to see if all units have been created!
            if(!currentMatchService.IsAITurn() &&
                currentMatchService.currentMatch.state.currentTurn < 2 &&
                matchPlayers.currentPlayer.units.Count < 1){
                    // On a non-AI turn before turn 2, this waits with no timeout until the current
                    // player owns at least one unit before thinking.
                    while(matchPlayers.currentPlayer.units.Count < 1){
                        yield return null;
                    }
            }
            // Think is called once per Start. The commands it produces are handled by
            // OnAICommandGenerated, which Start registered.
            spark.Think(player, match, OnAiComplete);
        }

        private void SetupEntitySelectionProvider(PlayerStateModel player)
        {
            // The provider controls this player and receives its dependencies from the match
            // injector before the action system is set up with it.
            selectionProvider = new ReceiverEntitySelectionProvider();
            selectionProvider.controllingPlayer = player;
            injectionBinder.injector.Inject(selectionProvider);

            unitActionSystemController.Setup(selectionProvider);
        }

#region tile selection stuff
        
        /// <summary>
        /// Shows info for a tapped tile in priority order: a unit on the tile, else the unit
        /// building of a building terrain, else loot, else the panel is hidden. A null tile also
        /// hides it.
        /// </summary>
        private void OnReceiverSelectedTile(TileModel tile){
            if(tile == null){
                hideUnitInfoSignal.Dispatch();
                return;
            }

            if (tile.unit != null)
            {
                showUnitInfoSignal.Dispatch(tile.unit);
            }
            else if (tile.terrain is BuildingModel)
            {
                showUnitInfoSignal.Dispatch((tile.terrain as BuildingModel).associatedUnitBuilding);
            }
            else if (tile.loot != null)
            {
                showUnitInfoLootSignal.Dispatch(tile.loot);
            }
            else
            {
                hideUnitInfoSignal.Dispatch();
            }
        }
        #endregion


        /// <summary>
        /// This is the per-frame state machine driven by UpdateLoop, and each call advances
        /// commandState by zero or more phases. Exceptions propagate to UpdateLoop, which exits the
        /// match.
        /// </summary>
        private void UpdateVisual()
        {
            if (commandState == CommandStateEnum.SetupCommand)
            {
                IPlayerCommand commandToExecute = null;
                bool sendDummyCommand = false;

                //check visual duration and if time to send dummy command
                if (!isCPUorPVEMatch)
                {
                    // Dummies are only considered outside CPU and PVE matches. The first slot
                    // rolls against dummyCommand1 (0.35) and the second against dummyCommand2
                    // (0.1), and from the third slot on, sendDummyCommand stays false. For
                    // example, a Random.value of 0.2 at counter 0 gives 0.35 >= 0.2, so a dummy is
                    // chosen.
                    if (dummyCommandCounter == 0)
                    {
                        if (dummyCommand1 >= UnityEngine.Random.value)
                        {
                            sendDummyCommand = true;
                        }
                    } else if (dummyCommandCounter == 1)
                    {
                        if (dummyCommand2 >= UnityEngine.Random.value)
                        {
                            sendDummyCommand = true;
                        }
                    }
                }

                // The real command runs when dummies are forced off, the roll failed, or the
                // static pool is null or empty.
                if (forceNoDummyCommands || !sendDummyCommand || aiDummyPlayerCommandsHack == null || aiDummyPlayerCommandsHack.Count == 0)
                {
                    executingDummyCommand = false;
                    commandToExecute = realCommandToExecute;
                }
                else
                {
                    // The dummy is removed from the shared pool after it is picked, so each pool
                    // entry is shown at most once.
                    int randomDummyCommand = UnityEngine.Random.Range(0, aiDummyPlayerCommandsHack.Count - 1);
                    executingDummyCommand = true;
                    commandToExecute = aiDummyPlayerCommandsHack[randomDummyCommand];
                    aiDummyPlayerCommandsHack.RemoveAt(randomDummyCommand);
                }

                // CPU and PVE matches skip straight to Execute, and other matches start at
                // VisualPart1.
                CommandStateEnum newCommandState = CommandStateEnum.VisualPart1;
                //don't do visuals on pvp
                if (isCPUorPVEMatch)
                {
                    newCommandState = CommandStateEnum.Execute;
                }
                else if (command != null)
                {
                    // command is only non-null here right after a dummy, because PostVisualExecute
                    // clears it. When the dummy and the next command act on the same unit uid (not
                    // -1), VisualPart2 is chosen, skipping camera centering and the selection
                    // pause. For example, a dummy on unit 7 followed by a command on unit 7 goes
                    // through VisualPart2, and Execute runs on the next frame.
                    int prevUnit = -1;
                    if(command is BaseMoveOrActUnitPlayerCommand)
                    {
                        BaseMoveOrActUnitPlayerCommand moveCommand = command as BaseMoveOrActUnitPlayerCommand;
                        prevUnit = moveCommand.selectedUnitUid;
                    }

                    int newUnit = -1;
                    if(commandToExecute is BaseMoveOrActUnitPlayerCommand)
                    {
                        BaseMoveOrActUnitPlayerCommand moveCommand = commandToExecute as BaseMoveOrActUnitPlayerCommand;
                        newUnit = moveCommand.selectedUnitUid;
                    }
                    //special check if we are executing a command on the same unit.  If so, skip some visuals
                    if (prevUnit != -1 && prevUnit == newUnit)
                    {
                        newCommandState = CommandStateEnum.VisualPart2;
                    }
                }
                // The previous command is replaced only here, after the same-unit comparison above
                // has used it.
                command = commandToExecute;
                commandState = newCommandState;
            }


            // This is a plain if, so a VisualPart1 or Execute chosen by SetupCommand is handled in
            // the same frame. A VisualPart2 chosen there passes through to Execute this frame, and
            // Execute then runs on the next frame.
            if (commandState == CommandStateEnum.VisualPart1)
            {
                // Creating on a tile whose unit has class HQ marks that tile selected, which in
                // PlayerControllerHelperService opens its building view, and then moves on to
                // VisualPart2. Creating anywhere else goes straight to Execute. PostVisualExecute
                // closes that building after the command that follows.
                if (command is CreateUnitPlayerCommand)
                {
                    var createCommand = command as CreateUnitPlayerCommand;
                    var currentTile = currentMatchService.currentMatch.map.grid.GetTileByUid(createCommand.tileSelectedUid);
                    if (currentTile.unit != null && currentTile.unit.unitClass == "HQ")
                    {
                        playerControllerHelperService.EnemyTileSelected(currentTile);
                        visualDelayTimer = createTimerStart + UnityEngine.Random.value * createTimerRandom;
                        commandState = CommandStateEnum.VisualPart2;
                    }
                    else
                    {
                        commandState = CommandStateEnum.Execute;
                    }
                }

                if (command is BaseMoveOrActUnitPlayerCommand)
                {
                    var moveCommand = command as BaseMoveOrActUnitPlayerCommand;

                    //get model
                    var unitModel = unitModelFactor.GetModel(moveCommand.selectedUnitUid);

                    //get view
                    var unitView = unitViewService.GetGameObject(unitModel, false);
                    // Without a view for the unit, the method returns and stays in VisualPart1,
                    // retrying every frame until the view exists.
                    if (unitView == null)
                        return;

                    // If the first uid in pathUids names a tile holding an HQ unit, the selection
                    // is cleared and the command executes with no camera move or pause.
                    if (moveCommand.pathUids != null && moveCommand.pathUids.Count > 0)
                    {
                        int lastUid = (moveCommand.pathUids[0]);
                        var tile = currentMatchService.currentMatch.map.grid.GetTileByUid(lastUid);
                        if (tile.unit != null && tile.unit.unitClass == "HQ")
                        {
                            playerControllerHelperService.EnemyTileUnSelected();
                            commandState = CommandStateEnum.Execute;
                        }
                    }
                }

                // For any other move or act command, the camera centers on the unit's tile, the
                // tile is shown selected, and VisualDelayPart1 counts down a pause of 0.7 to 1.1
                // seconds.
                if (commandState == CommandStateEnum.VisualPart1 && command is BaseMoveOrActUnitPlayerCommand)
                {
                    var moveCommand = command as BaseMoveOrActUnitPlayerCommand;

                    //get model
                    var unitModel = unitModelFactor.GetModel(moveCommand.selectedUnitUid);
                    var currentTile = unitModel.currentTile;

                    matchCameraService.CenterOnto(new[] {currentTile});
                    playerControllerHelperService.EnemyTileSelected(currentTile);

                    visualDelayTimer = moveTimerStart + UnityEngine.Random.value * moveTimerRandom;
                    commandState = CommandStateEnum.VisualDelayPart1;
                }
                // A command of any other type has no visual, so it is sent to Execute, which runs
                // on the next frame.
                if (commandState == CommandStateEnum.VisualPart1)
                {
                    //no visual handled
                    commandState = CommandStateEnum.Execute;
                }
            }
            else if (commandState == CommandStateEnum.VisualDelayPart1)
            {
                // The countdown uses scaled game time. At 60 frames per second, a 0.9 second timer
                // takes about 54 frames.
                visualDelayTimer -= Time.deltaTime;
                if (visualDelayTimer < 0)
                {
                    commandState = CommandStateEnum.VisualPart2;
                }
            }
            else if (commandState == CommandStateEnum.VisualPart2)
            {
                // This is a pass-through phase that leads to Execute on the following frame.
                commandState = CommandStateEnum.Execute;
            }
            else if (commandState == CommandStateEnum.Execute)
            {
                // The selection highlight is cleared before every execute, real or dummy. A dummy
                // is never executed: the counter grows and SetupCommand runs again for the real
                // command that is still pending.
                playerControllerHelperService.EnemyTileUnSelected();
                if (executingDummyCommand)
                {
                    commandState = CommandStateEnum.SetupCommand;
                    dummyCommandCounter++;
                }
                else
                {
                    // The state is set before the Execute call, so a callback that runs during the
                    // call is not overwritten. ExecutingWait then idles until the callback moves
                    // the state on to PostVisualExecute.
                    commandState = CommandStateEnum.ExecutingWait;
                    playerCommandService.Execute(command, (_command) =>
                    {
                        commandState = CommandStateEnum.PostVisualExecute;
                    }, true);
                }
            }
            else if (commandState == CommandStateEnum.ExecutingWait)
            {
                //wait on command execute complete
            }
            else if (commandState == CommandStateEnum.PostVisualExecute)
            {

                //close open building
                if (wasLastCommandCreateUnit)
                {
                    // This closes the building opened for the previous create command. The flag
                    // below then records whether this command needs the same treatment next time.
                    playerControllerHelperService.CloseBuilding();
                }

                wasLastCommandCreateUnit = command is CreateUnitPlayerCommand;
                 
                // The state is reset to Inactive before the dispatch, so a command the agent
                // generates in response can stage itself without being overwritten.
                command = null;
                commandState = CommandStateEnum.Inactive;

                //send allowed signal to do next command, do not do this in callback above
                aiCommandExecutedSignal.Dispatch(command);
            }
       }




        #region update loop

        private void StartUpdateLoop()
        {
            // The flag is cleared first, so an earlier Stop does not end the new loop at once.
            stopUpdateLoop = false;
            operationExecutor.Execute(UpdateLoop());
        }

        private void StopUpdateLoop()
        {
            stopUpdateLoop = true;
        }

        /// <summary>
        /// Calls UpdateVisual once per frame until stopUpdateLoop is set. Any exception is logged,
        /// reported to the match debugger and triggers an exit from the current match, while the
        /// loop itself keeps running.
        /// </summary>
        private IEnumerator UpdateLoop()
        {
            while (true)
            {
                if (stopUpdateLoop)
                    yield break;
                try
                {
                    UpdateVisual();
                }
                catch (Exception e)
                {
                    var errorMessage = "AI crashed, try to recover by reloading match\n" + e.Message + "\n" + e.StackTrace;
                    Logger.Error(errorMessage);
                    clientMatchDebuggerService.SendDebugReport(DebugReportReason.CrachedOnAICommand,
                        errorMessage, true);

                    var exitMatchSignalParams = new ExitMatchSignalParams(currentMatchService.currentMatch.vo, null, null);
                    exitMatchSignal.Dispatch(exitMatchSignalParams);
                }
                yield return null;
            }
        }

        #endregion
    }
}

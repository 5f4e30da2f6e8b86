/*
 * Connects the local battle flow to the battle network connection. Outgoing player commands, tile
 * selections, loadout, surrender and debug data are serialized and handed to battleNetworkService,
 * and incoming messages arrive through battleNetworkMessageSignal and are routed by type. Sent and
 * received commands share a 16-slot ring buffer keyed by command number, so a repeated command is
 * acknowledged and a conflicting one starts a resync. A resync moves through three flags:
 * GotoResyncState blocks sending, SendReSyncRequest asks for data, HandleIncommingResyncData
 * stores it, and ClearResyncMatchData resets everything. PostConstruct must run first, because it
 * registers the listeners, starts the loadout timer and starts the per-frame loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using strange.extensions.signal.impl;
using UnityEngine;
using Object = System.Object;

namespace RalveZa
{
    public class BattleNetworkMessageService : IBattleNetworkMessageService
    {
        /// <summary>
        /// Dispatched for each remote command that is not an end turn or game over, when it arrives
        /// during BattleFlowPlayerTurnState; listeners of this signal carry out the execution.
        /// </summary>
        public Signal<IPlayerCommand> executeCommandSignal { get; private set; }

        /// <summary>
        /// Re-dispatches, unchanged, every incoming message whose IsVisualCommand is true.
        /// </summary>
        public Signal<BattleNetworkMessage> visualSyncMessage { get; private set; }

        /// <summary>
        /// Set by SendSurrender and never cleared in this class; after it is set, incoming commands
        /// other than game over are acknowledged without being executed.
        /// </summary>
        public bool haveSendSurrender { get; private set; }


        /// <summary>
        /// Size of fastCommandHistoryWindow. Command number n is stored in slot (n - 1) % 16, so
        /// command 17 overwrites command 1 and only the last 16 numbers can be compared.
        /// </summary>
        private static int fastCommandHistoryWindowSize = 16;
        
        [Inject]
        public IBattleNetworkService battleNetworkService { get; set; }
        
        [Inject]
        public IPlayerCommandSerializer<string> playerCommandSerializer { get; set; }

        [Inject]
        public IPlayerCommandDeserializer<string> playerCommandDeserializer { get; set; }

        [Inject]
        public BattleNetworkMessageSignal battleNetworkMessageSignal { get; set; }

        [Inject]
        public ICurrentMatchService currentMatchService { get; set; }

        [Inject]
        public IOperationExecutor operationExecutor { get; set; }
        
        [Inject]
        public IMatchPlayers matchPlayers { get; set; }
        
        [Inject]
        public IPlayerCommandService playerCommandService { get; set; }

        [Inject]
        public ForceResyncSignal forceResyncSignal { get; set; }
        
        [Inject]
        public IStateMachine<BattleFlowBlackboard> battleFlowStateMachine { get; set; }

        [Inject]
        public BattleProcessAtGameOVerStateSignals battleProcessAtGameOVerStateSignals { get; set; }
        
        [Inject]
        public IMatchTimer matchTimer { get; set; }
        
        [Inject]
        public ExitMatchSignal exitMatchSignal { get; set; }
                
        [Inject]
        public UnitActionSystemController unitActionSystemController { get; set; }
        
        [Inject]
        public MatchOperationSignal matchOperationSignal { get; set; }

        [Inject]
        public IMatchLoadoutTimer matchLoadoutTimer { get; set; }

        [Inject]
        public  IUnitModelFactory unitModelFactory { get; set; }
        
        [Inject]
        public HudMatchSettingsDisabledSignal hudMatchSettingsDisabledSignal { get; set; }

        [Inject]
        public INotificationService notificationService { get; set; }
        
        [Inject]
        public IClientMatchDebuggerService clientMatchDebuggerService { get; set; }
        
        [Inject]
        public InitMatchStateCompleteSignal initMatchStateCompleteSignal { get; set; }


        /// <summary>
        /// Checked at the top of each UpdateLoop pass; setting it ends the coroutine on the next
        /// frame.
        /// </summary>
        private  bool stopUpdateLoop;
        
        /// <summary>
        /// Reason recorded by GotoResyncState; SendReSyncRequest sends it as the request's integer
        /// argument.
        /// </summary>
        private  ReSyncRequestTypeEnum reSyncRequestType = ReSyncRequestTypeEnum.Unknown;
        /// <summary>
        /// Set by GotoResyncState and cleared only by ClearResyncMatchData; it is one of the three
        /// flags that isResyncInProgress checks.
        /// </summary>
        private  bool gotoResyncState = false;
        /// <summary>
        /// True from the moment a resync request is sent until the data arrives; it also blocks a
        /// second request.
        /// </summary>
        private  bool waitingOnResyncData;
        /// <summary>
        /// Resync payload, held from arrival until ClearResyncMatchData. While it is non-null,
        /// incoming commands are not executed and other non-command messages are dropped.
        /// </summary>
        private  ResyncMatchData resyncMatchData = null; 
        /// <summary>
        /// Extra text for the resync request, kept only when battleNetworkSendDebugReport is off.
        /// </summary>
        private  string reSyncRequestMessage;
        /// <summary>
        /// Raised only while a remote command executes, so SendPlayerCommand does not send the
        /// resulting local command back out.
        /// </summary>
        private  bool executeRemoteCommand;
        /// <summary>
        /// Latest server state of the current match, taken from OnMatchUpdate; it stays null until
        /// an UPDATE arrives.
        /// </summary>
        private MatchServerState currentMatchServerState = null;

        /// <summary>
        /// A create command for a non-senso unit, held back until the next command is sent;
        /// holdCommandNr is the counter value read when it was held.
        /// </summary>
        private CreateUnitPlayerCommand holdCreateCommand = null;
        private int holdCommandNr = -1;
        /// <summary>
        /// Replaced when a DebugBattleSettings message arrives; the default instance applies until
        /// then.
        /// </summary>
        private DebugBattleSettings debugBattleSettings = new DebugBattleSettings();
        /// <summary>
        /// Describe the last command sent. The game-over flag lets a game over coming back from the
        /// network be acknowledged; ClearResyncMatchData resets both flags.
        /// </summary>
        private bool lastSentCommandWasGameOver;
        private bool lastSentCommandWasEndTurn;
        /// <summary>
        /// Set once, when the initial match state completes; incoming commands are refused before
        /// that.
        /// </summary>
        private bool matchStateIsReady;
        /// <summary>
        /// Absolute turn deadline from the last TurnTimerUpdate, or -1 when none is pending;
        /// UpdateTurnTimer consumes it.
        /// </summary>
        private long turnEnds = -1;

        /// <summary>
        /// Seconds since lastSentTileModel was sent. It advances by unscaled frame time, so the
        /// time scale does not change the throttle.
        /// </summary>
        private float lastSentTileModelTimer;
        private TileModel lastSentTileModel;

        public BattleNetworkMessageService()
        {
            executeCommandSignal = new Signal<IPlayerCommand>();
            visualSyncMessage = new Signal<BattleNetworkMessage>();
            // The field initializer has already allocated the window, so this loop only makes the
            // empty slots explicit.
            for (int i = 0; i < fastCommandHistoryWindowSize; i++)
            {
                fastCommandHistoryWindow[i] = null;
            }
        }
        
        [PostConstruct]
        public void PostConstruct()
        {
            // Needs injection to be complete. The three handlers registered here are removed again
            // by Cleanup; the match state completion is heard only once.
            battleNetworkMessageSignal.AddListener(OnMessageReceivedAsReceiver);
            forceResyncSignal.AddListener(OnForceResyncSignal);
            matchOperationSignal.AddListener(OnMatchUpdate);
            initMatchStateCompleteSignal.AddOnce(OnInitMatchStateComplete);

            // The loadout deadline is an absolute timestamp on battleNetworkService's clock, the
            // same clock that MatchLoadoutTimer compares against each frame.
            var timeoutTime = battleNetworkService.GetTimeSinceEpoch();
            timeoutTime += GameProperties.battleNetworkMatchLoadoutTimeout;
            matchLoadoutTimer.StartTimer(timeoutTime);

            // Starts the per-frame loop, which Cleanup stops.
            StartUpdateLoop();
        }

        public void Cleanup()
        {
            battleNetworkMessageSignal.RemoveListener(OnMessageReceivedAsReceiver);
            forceResyncSignal.RemoveListener(OnForceResyncSignal);
            matchOperationSignal.RemoveListener(OnMatchUpdate);
            StopUpdateLoop();
        }

        private void OnInitMatchStateComplete(MatchStateModel match)
        {
            matchStateIsReady = true;
        }
        
        // listen on match updates to get status to know if the match is completed in case match process is dead already
        private void OnMatchUpdate(OperationType operationType, MatchVO matchVo)
        {
            // Updates for other matches and non-UPDATE operations are ignored. The stored state is
            // read by UpdateBattleProcessGone once the connection has been lost too long.
            if (matchVo.match_id == currentMatchService.currentMatch.vo.match_id)
            {
                if (operationType == OperationType.UPDATE)
                {
                    currentMatchServerState = MatchServerState.GetById(matchVo.state);
                }
            }
        }

        /// <summary>
        /// Sends the chosen deck as JSON in a PlayerLoadout message.
        /// </summary>
        public void SendPlayerLoadout(UnitDeckVO unitDeckVO)
        {
            // While the service is not running, nothing is sent and the loadout countdown keeps
            // going.
            if (!battleNetworkService.isRunning)
            {
                return;
            }
            
            // Stopping the timer dispatches its stopped signal, so the countdown ends when the
            // loadout is sent.
            matchLoadoutTimer.StopTimer();
            var loadoutVo = JsonConvert.SerializeObject(unitDeckVO);
            var networkMessage = new BattleNetworkMessage(BattleNetworkMessageType.PlayerLoadout, loadoutVo);
            battleNetworkService.SendMessage(networkMessage);
        }

        private void OnForceResyncSignal(ReSyncRequestTypeEnum reason)
        {
            GotoResyncState(reason);
        }

        /// <summary>
        /// Sends a locally executed command with the current command counter as its number. Create
        /// commands for most units are held back briefly so they can be sent before a follow-up
        /// move.
        /// </summary>
        public void SendPlayerCommand(IPlayerCommand command)
        {
            // An end turn clears the tile throttle, so the first tile selection of the next turn
            // is not suppressed.
            if (command is EndTurnPlayerCommand)
            {
                lastSentTileModel = null;
            }
            
            // Commands produced while a remote command executes are not sent again; this check
            // comes before any state changes.
            if (executeRemoteCommand)
            {
                return;
            }

            // The number is read before any branching. A held create keeps the number that was
            // read when it was held.
            int commandNr = playerCommandService.commandCounter;
            
            // HQ laser super power commands are never sent, and they leave the last-sent flags
            // unchanged.
            if (command is SuperPowerHqLaserPlayerCommand)
            {
                return;
            }
            
            lastSentCommandWasGameOver = command is GameOverPlayerCommand;
            lastSentCommandWasEndTurn = command is EndTurnPlayerCommand;
            
            // A create for a non-senso unit is held instead of sent. A second create that comes
            // before any other command replaces the held one, which is then never sent.
            if (command is CreateUnitPlayerCommand)
            {
                var createCommand = (CreateUnitPlayerCommand) command;

                var unit = unitModelFactory.GetModel(createCommand.createdUnitUid);
                if (unit.isSenso)
                {
                    SendTurnMessage(BattleNetworkMessageType.PlayerCommand, playerCommandSerializer.SerializeCommand(command), commandNr);
                    holdCreateCommand = null;
                    SendSanityCheckDebugInfoFromCommand(command);
                }
                else
                {
                    // Sometimes sending a create command at the same time as a move command will cause the move command to come first
                    // since create command is a parent command it will be consumed and serialized when calling Find and results in
                    // the create and move tile is identical, causing an error on the remote client.
                    holdCreateCommand = createCommand;
                    holdCommandNr = playerCommandService.commandCounter;
                }
            }
            else
            {
                // A held create is released only by a move-or-act command that starts on its tile.
                // Example: a create held on tile A as number 5, then move number 6 with path A, B,
                // sends 5 and then 6. Any other command is sent alone, and the held create is
                // dropped at the reset below.
                if (command is BaseMoveOrActUnitPlayerCommand && holdCreateCommand != null)
                {
                    var moveCommand = (BaseMoveOrActUnitPlayerCommand) command;

                    // we need to check if the hold command match
                    if (moveCommand.pathUids == null)
                    {
                        Logger.Error("The move command is broken, probably failed to create the unit properly!");

                        // Without a path, the moving unit's current tile takes the place of the
                        // path start when deciding whether the held create goes out first.
                        var unitmodel = unitModelFactory.GetModel(moveCommand.selectedUnitUid);
                        if (unitmodel.currentTile.uid == holdCreateCommand.tileSelectedUid)
                        {
                            // the unitModel we try to move its in this tile. resend create unit tile
                            SendTurnMessage(BattleNetworkMessageType.PlayerCommand, playerCommandSerializer.SerializeCommand(holdCreateCommand), holdCommandNr);
                            SendTurnMessage(BattleNetworkMessageType.PlayerCommand, playerCommandSerializer.SerializeCommand(command), commandNr);
                        }
                        else
                        {
                            SendTurnMessage(BattleNetworkMessageType.PlayerCommand, playerCommandSerializer.SerializeCommand(command), commandNr);
                        }
                        
                        // This branch returns early, so it repeats the reset and the debug send
                        // done at the end of the method.
                        holdCreateCommand = null;
                        SendSanityCheckDebugInfoFromCommand(command);
                        return;
                    }
                    
                    
                    if (moveCommand.pathUids[0] == holdCreateCommand.tileSelectedUid)
                    {
                        SendTurnMessage(BattleNetworkMessageType.PlayerCommand, playerCommandSerializer.SerializeCommand(holdCreateCommand), holdCommandNr);
                        SendTurnMessage(BattleNetworkMessageType.PlayerCommand, playerCommandSerializer.SerializeCommand(command), commandNr);
                    }
                    else
                    {
                        SendTurnMessage(BattleNetworkMessageType.PlayerCommand, playerCommandSerializer.SerializeCommand(command), commandNr);
                    }
                }
                else
                {
                    SendTurnMessage(BattleNetworkMessageType.PlayerCommand, playerCommandSerializer.SerializeCommand(command), commandNr);
                }

                // Every non-create command that reaches this branch clears the held create,
                // whether or not it was sent.
                holdCreateCommand = null;
                SendSanityCheckDebugInfoFromCommand(command);
            }
        }

        // A way to find any sync issues with units
        private void SendSanityCheckDebugInfoFromCommand(IPlayerCommand command)
        {
            // Runs only when the server's debug settings enable it. It sends one
            // DebugSanityCheckUnit message, with uid and hp, for each affected target across all
            // attacks of an attack command.
            if (!debugBattleSettings.sendSanityCheckUnit)
            {
                return;
            }
            
            if (command is AttackUnitPlayerCommand)
            {
                AttackUnitPlayerCommand attackUnitCommand = (AttackUnitPlayerCommand) command;
                AttackUnitCommandResult result = (AttackUnitCommandResult) attackUnitCommand.result;
                    
                // A missing result or a missing per-attack list sends nothing.
                if (result != null && result.attackUnitCommandPerAttackResult != null)
                {
                    foreach (AttackUnitCommandPerAttackResult attackResult in result.attackUnitCommandPerAttackResult)
                    {
                        foreach (AffectedTarget target in attackResult.affectedTargets)
                        {
                            var debug = new DebugSanityCheckUnit();
                            debug.uid = target.targetUnit.uid;
                            debug.hp = target.targetUnit.hp;
                            var message = JsonConvert.SerializeObject(debug);
                                
                            var networkMessage = new BattleNetworkMessage(BattleNetworkMessageType.DebugSanityCheckUnit, message);
                            battleNetworkService.SendMessage(networkMessage);
                        }
                    }
                        
                }
                
            }
        }

        public void SendTileSelected(TileModel tileModel)
        {
            // Returns early when battleNetworkSkipVisualCommands is set; SendTileSelectedInternal
            // checks the flag again for callers that do not check it.
            if (GameProperties.battleNetworkSkipVisualCommands)
            {
                return;
            }
            
            SendTileSelectedInternal(tileModel, BattleNetworkMessageType.TileSelected);
        }

        // Only local presentation
        public void SendTileUnSelected()
        {
        }

        /// <summary>
        /// A unit selection is reported as its tile, using the same TileSelected type as a tile
        /// selection, so both share one throttle.
        /// </summary>
        public void SendUnitSelected(TileModel tileModel)
        {
            if (GameProperties.battleNetworkSkipVisualCommands)
            {
                return;
            }
            
            SendTileSelectedInternal(tileModel, BattleNetworkMessageType.TileSelected);
        }
        
        // Only local presentation
        public void SendUnitTileAction(TileModel tileModel)
        {
        }
        
        
        /// <summary>
        /// Serializes the tile's uid and position as a LocationVO and sends it, unless it is
        /// dropped by the skip flag, a null tile or the throttle.
        /// </summary>
        private void SendTileSelectedInternal(TileModel tileModel, BattleNetworkMessageType type)
        {
            if (GameProperties.battleNetworkSkipVisualCommands)
            {
                return;
            }
            
            if (tileModel == null)
            {
                return;
            }
            
            // Limit to sent 1 tilemodel every N sec to avoid overloading
            if (lastSentTileModel != null && lastSentTileModel.Equals(tileModel) && lastSentTileModelTimer < GameProperties.battleNetworkSentTileModelTime)
            {
                return;
            }
            
            lastSentTileModel = tileModel;
            lastSentTileModelTimer = 0.0f;
            
            
            var tileSelected = new LocationVO
            {
                uid = tileModel.uid,
                x = tileModel.position.x,
                y = tileModel.position.y
            };
            // Sent without a command number, so it carries the current turn but never enters the
            // history window.
            var data = JsonConvert.SerializeObject(tileSelected);
            SendTurnMessage(type, data);
        }

        public void SendFactoryUnitSelected(UnitModel unitModel)
        {
            if (GameProperties.battleNetworkSkipVisualCommands)
            {
                return;
            }
            
            // Factory selections are reported as the current player's HQ tile.
            var tileModel = matchPlayers.currentPlayer.Hq.currentTile;
            SendTileSelectedInternal(tileModel, BattleNetworkMessageType.TileSelected);
        }

        public void SendFactorySuperPowerSelected(string superPowerId)
        {
            // The skip-visual check happens in SendTileSelectedInternal.
            var tileModel = matchPlayers.currentPlayer.Hq.currentTile;
            SendTileSelectedInternal(tileModel, BattleNetworkMessageType.TileSelected);
        }

        // Only local presentation
        public void SendUnitActionSelected(IMatchAction action)
        {
        }

        public void SendSurrender()
        {
            // The surrender goes out before stopSending is set. After that, sending stays blocked
            // until ClearResyncMatchData clears the flag; SendReSyncRequest lowers it only around
            // its own request messages.
            battleNetworkService.SendMessage(new BattleNetworkMessage(BattleNetworkMessageType.Surrender));
            battleNetworkService.stopSending = true;
            haveSendSurrender = true;
        }
        
        public void DEBUG_SendDebugMessage(string message)
        {
            // Null messages, and any message while the service is not running, send nothing.
            if (message == null)
            {
                return;
            }
            
            if (battleNetworkService.isRunning)
            {
                battleNetworkService.SendMessage(new BattleNetworkMessage(BattleNetworkMessageType.DebugMessage, message));
            }
        }

        // Return true if we can/should procees and reply to the message
        private bool HandleIncommingPlayerCommand(BattleNetworkMessage message)
        {
            // The return value tells the caller whether to invoke the reply action. It is true for
            // commands that were executed, already seen, or deliberately ignored. It is false
            // before the match state is ready, before HQ deployment in turns 0 and 1, on a
            // sequence mismatch, while resync data is pending, and outside the player turn.
            if (!matchStateIsReady)
            {
                return false;
            }
            
            var commandString = message.data;
            int commandNr = message.commandNr;
            int turnNr = message.turnNr;
            
            var command = playerCommandDeserializer.DeserializeCommand(commandString);

            bool sendOnMessage = true;
            
            try
            {
                // we cant act before we have our HQ. The sync the SameCommand robotNFT might throw for a bit on the server log
                var turnIndex = currentMatchService.currentMatch.state.currentTurn;
                // In turns 0 and 1, nothing is processed until the local player has deployed HQ
                // units, and returning false withholds the reply.
                if (turnIndex == 0 || turnIndex == 1)
                {
                    if (matchPlayers.currentPlayer.hqDeployedUnits.Count == 0)
                    {
                        // we have not inited or done our setup
                        return false;
                    }
                }
                    
                bool isGameOver = command is GameOverPlayerCommand;
                if (haveSendSurrender && !isGameOver)
                {
                    // if we have send our own surrender we cant do anything more. but Game Over will always lead to Victory/Draw
                    return true;
                }

                if (isGameOver)
                {
                    // we have send a game over to the server. Not more action are required
                    if (lastSentCommandWasGameOver)
                    {
                        return true;
                    }
                
                    // if we are already in BattleFlowGameOverState than we have already process game over so just discard duplicate
                    if (battleFlowStateMachine.currentState is BattleFlowGameOverState)
                    {
                        return true;
                    }
                    
                    // special case or if we have already reach the end turn state and player owns, than its just damn flow with Hq boom and there can be a few GameOverPlayerCommand shoot off, but just one of them are valid
                    // because the battle are already over in this case so just ignore it.
                    if (playerCommandService.commandHistory.Count == commandNr - 1)
                    {
                        var lastCommand = playerCommandService.commandHistory[commandNr - 1];
                        if (lastCommand.parentCommand is EndTurnPlayerCommand &&
                            battleFlowStateMachine.currentState is BattleFlowPlayerTurnEndedState &&
                            !string.IsNullOrEmpty(currentMatchService.currentMatch.winnerId))
                        {
                            return true;
                        }
                    }
                }
                
                // check command nr to make sure we are in sync
                if (!haveSendSurrender || !isGameOver)
                {
                    // A number at or below the local counter has been seen before, so its ring
                    // slot is compared on number, turn and text. A match is a repeat and is
                    // acknowledged without executing it; a mismatch starts an OutOfTurn resync.
                    // Example: with counter 20, incoming 18 is checked against slot 1.
                    if (commandNr <= playerCommandService.commandCounter && commandNr != -1)
                    {
                        CommandVO holdCommand = fastCommandHistoryWindow[(commandNr - 1) % fastCommandHistoryWindowSize];
                        CommandVO checkCommand = new CommandVO(commandNr, turnNr, commandString);
                    
                        if (holdCommand.isEqual(commandNr, turnNr, commandString))
                        {
                            // All good Command are EQ
                            Logger.Warn("Test: Command are EQ: " + holdCommand + " : " + checkCommand);
                            return true;
                        }
                        else
                        {
                            Logger.Warn("Test: Command are NOT EQ: " + holdCommand + " : " + checkCommand);
                            // we are out of turn
                            var reqResyncMessage = ReSyncRequestTypeEnum.WrongCommandNr + ": CommandCounter: " + playerCommandService.commandCounter + " : incomming: " + commandNr;
                            GotoResyncState(ReSyncRequestTypeEnum.OutOfTurn, reqResyncMessage);
                            return false;
                        }
                    }
                }
                
                //  we have resync waiting on data, so dont execute any commands
                if (resyncMatchData != null)
                {
                    return false;
                }
            
                if (command is CreateUnitPlayerCommand)
                {
                    (command as CreateUnitPlayerCommand).createAsInvisible = true;
                }

                // can we execute the remote commands while in these states?. we could have it in some queue and execute them when we are ready, when we get to PlayerTurnState
                if (battleFlowStateMachine.currentState is BattleFlowPlayerTurnState)
                {
                    // Raised before dispatching, so SendPlayerCommand suppresses any send
                    // triggered by the execution. Every early return above happens before this
                    // line, so the reset after the catch always clears the flag.
                    executeRemoteCommand = true;
                    command.commandExecuterFlags = CommandFlagsBitMask.IsNetworkMessage;
                    
                    if (command is EndTurnPlayerCommand || command is GameOverPlayerCommand)
                    {
                        // if the command is an EndTurnPlayerCommand we should use the unitActionSystemController.commandManager, so we use the same commandmanager that the battle are using!
                        // but in AI Turn, we need to use the playercommandservice.
                        if (currentMatchService.IsAITurn())
                        {
                            playerCommandService.Execute(command);
                        }
                        else
                        {
                            unitActionSystemController.commandManager.ExecuteCommand(command);
                        }
                    }
                    else
                    {
                        executeCommandSignal.Dispatch(command);
                    }
                    
                    
                    // add command to history, We can use latest turnIndex here since it only affected Resync
                    var c = new CommandVO(commandNr, turnIndex, commandString);
                    AddCommandToHistory(c);
                    
                }
                else
                {
                    // A command that arrives outside the player turn state is neither executed nor
                    // recorded, and no reply is sent.
                    sendOnMessage = false;
                }
            }
            catch (Exception e)
            {
                // Something wrong with the command. Request resync so we get back in sync
                var reqResyncMessage = ReSyncRequestTypeEnum.FailedToExecuteCommand + ": command: " + command + "\n" + e.Message + "\n" + e.StackTrace;
                
                Logger.Error(reqResyncMessage);
                // The reply is still sent after a failure, because sendOnMessage is cleared only
                // on the non-player-turn path.
                GotoResyncState(ReSyncRequestTypeEnum.FailedToExecuteCommand, reqResyncMessage);
            }

            executeRemoteCommand = false;
            
            return sendOnMessage;
        }

        
        
        /// <summary>
        /// Lets only the first discarded message of each resync write a log line; it is reset once
        /// a message gets through.
        /// </summary>
        private bool showDiscardMessage = true;
        
        private void OnMessageReceivedAsReceiver(BattleNetworkMessage message, Action action)
        {
            // During any resync phase, every message except ResyncData is dropped, but action is
            // still invoked.
            if (isResyncInProgress() && message.messageType != BattleNetworkMessageType.ResyncData)
            {
                if (showDiscardMessage)
                {
                    Logger.Log("Discarding message before resync", GameLoggerLevel.MATCH_SYNC);
                }

                showDiscardMessage = false;

                action();
                return;
            }
            else
            {
                showDiscardMessage = true;
            }
            
            
            // if PlayerCommand reset
            bool needInitedMatch = true;
            // needInitedMatch decides whether action runs at the end. Player commands use
            // HandleIncommingPlayerCommand's answer, emotes never get a reply, and visual and
            // debug messages always do.
            if (message.messageType == BattleNetworkMessageType.PlayerCommand)
            {
                needInitedMatch = HandleIncommingPlayerCommand(message);
            }
            else if (message.IsVisualCommand())
            {
                HandleVisualSyncMessage(message);
            }
            else if (message.IsDebugMessage()) 
            {
                HandleIncommingDebugMessage(message);
            }
            else if (message.messageType == BattleNetworkMessageType.Emote)
            {
                needInitedMatch = false;
            }
            else
            {
                // if ResyncData
                if (resyncMatchData != null)
                {
                    Logger.Log("Waiting on resync, have data. so dont process any new messages until resync is done", GameLoggerLevel.MATCH_SYNC);
                    return;
                }
                
                // if GameOverState
                switch (message.messageType)
                {
                    case BattleNetworkMessageType.GameOverState:
                        HandleGameOverStateMessage(message);
                        break;

                    case BattleNetworkMessageType.TurnTimerUpdate:
                        // The deadline is kept until UpdateTurnTimer sees the player turn state; a
                        // newer update that arrives before then replaces it.
                        turnEnds = Int64.Parse(message.data);
                        break;
                    
                    case BattleNetworkMessageType.ResyncData:
                        HandleIncommingResyncData(message);
                        break;
                    
                    case BattleNetworkMessageType.MatchSetupDone:
                        HandleMatchSetupDoneMessage(message);
                        break;
                    
                    default:
                        Logger.Error("'" + message.messageType + "' message type not supported.");
                        break;
                }
            }

            if (needInitedMatch)
            {
                // This message will trigger Web sending back data down the websocket via CallSendMessageInThread that are added by battleClientService that are update
                action();
            }
        }

        private void HandleIncommingDebugMessage(BattleNetworkMessage message)
        {
            // Only DebugBattleSettings is handled. It replaces the settings object that gates the
            // sanity check sends.
            if (message.messageType == BattleNetworkMessageType.DebugBattleSettings)
            {
                // We can get battle debug settings from server. This are used for debug purpose only.
                debugBattleSettings = message.GetData<DebugBattleSettings>();
            }
            else
            {
                Logger.Error("HandleIncommingDebugMessage: None supported Debug message: " + message.messageType);
            }
        }
        
        /// <summary>
        /// Stores the resync payload and applies it now or later, depending on the current flow
        /// state.
        /// </summary>
        private void HandleIncommingResyncData(BattleNetworkMessage message)
        {
            Logger.Log("Resync data received", GameLoggerLevel.MATCH_SYNC);
            
            // Data that arrives without a local resync in progress also triggers a debug report
            // before it is stored.
            if (!isResyncInProgress())
            {
                clientMatchDebuggerService.SendDebugReport(DebugReportReason.IncommingResyncData);
            }
            
            // Storing the data while clearing the waiting flag and blocking outgoing traffic keeps
            // isResyncInProgress true until ClearResyncMatchData.
            resyncMatchData = message.GetData<ResyncMatchData>();
            waitingOnResyncData = false;
            battleNetworkService.stopSending = true;
            battleNetworkService.ClearMessagesToSend();
            
            CheckIfWeCanDoResyncDirectly();
        }

        /// <summary>
        /// Starts the match through the setup wait state using the setup-done payload.
        /// </summary>
        private void HandleMatchSetupDoneMessage(BattleNetworkMessage message)
        {
            // complete match and go to normal state
            if (!(battleFlowStateMachine.currentState is BattleFlowPlayerSetupWaitState))
            {
                // we have probably alredy done this
                return;
            }
            
            var setupDoneData = message.GetData<MatchSetupDoneData>();
            (battleFlowStateMachine.currentState as BattleFlowPlayerSetupWaitState).StartMatch(setupDoneData);
        }

        /// <summary>
        /// Stores the final match data, then either exits the match or moves the flow toward game
        /// over.
        /// </summary>
        private void HandleGameOverStateMessage(BattleNetworkMessage message)
        {
            Logger.Log("message data: " + message.data);
            // force the ui to be in game over state regardless of the current actions on the interface
            gameOverStateData = message.GetData<GameOverStateData>();

            // A declined match, or one whose player setup never finished, exits instead of showing
            // game over. Otherwise the state machine jumps to game over only from the two setup
            // states, and other states are not changed here.
            if (gameOverStateData.matchServerStateId.Equals(MatchServerState.COMPLETED_DECLINED.id) || !currentMatchService.currentMatch.vo.playerSetupDone)
            {
                exitMatchSignal.Dispatch(new ExitMatchSignalParams(ExitMatchReason.CurrentMatchDeleted));
            }
            else
            {
                notificationService.ForceNotificationPull();
                
                if (battleFlowStateMachine.currentState is BattleFlowPlayerSetupWaitState || battleFlowStateMachine.currentState is BattleFlowPlayerSetupState)
                {
                    battleFlowStateMachine.ChangeState<BattleFlowGameOverState>();
                }
            }

            // These two dispatches happen on both paths.
            hudMatchSettingsDisabledSignal.Dispatch(true);
            
            // send a signal so that we can update the state machine data model to be ready with the final computations and data
            // this will be used by the game over UI
            battleProcessAtGameOVerStateSignals.Dispatch();
        }

        // This messages originate from the battle server but will be propagated to all clients
        private void HandleVisualSyncMessage(BattleNetworkMessage message)
        {
            visualSyncMessage.Dispatch(message);
        }
        
        private void StartUpdateLoop()
        {
            // The loop runs as a coroutine on operationExecutor and advances once per frame
            // through yield return null.
            stopUpdateLoop = false;
            operationExecutor.Execute(UpdateLoop());
        }

        private void StopUpdateLoop()
        {
            stopUpdateLoop = true;
        }

        private IEnumerator UpdateLoop()
        {
            while (true)
            {
                if (stopUpdateLoop)
                {
                    break;
                }

                // An exception is logged and the loop carries on next frame, so one failing step
                // does not end throttle, disconnect or timer handling.
                try
                {
                    
                    lastSentTileModelTimer += Time.unscaledDeltaTime;
                    
                              
                    UpdateBattleProcessGone();
                    UpdateTurnTimer();

                }
                catch (Exception e)
                {
                    // this throw some time if the service have not started yet. complains about interface value is null to JsonConvert.SerializeObject(message)
                    Logger.Error(e.Message);
                    Logger.Error(e.StackTrace);
                }

                yield return null;
            }
        }

        private void UpdateTurnTimer()
        {
            // A value of -1 means no deadline is pending.
            if (turnEnds == -1)
            {
                return;
            }
            
            // Only start timer if we are in PlayerTurnState since each client only have its own timer, until match are complete. We need that to prevent that we are running to many timers causing "stopMatch" RPC server command spam
            if (!(battleFlowStateMachine.currentState is BattleFlowPlayerTurnState))
            {
                return;
            }
            
            // just for debug or evaluation purpose
            if (GameProperties.battleNetworkIgnoreTurnTimerForAI)
            {
                // When AI timers are ignored, an AI turn's deadline is still consumed below, so it
                // is never started later.
                if (!currentMatchService.IsAITurn())
                {
                    matchTimer.StartTimer(turnEnds);
                }

            }
            else
            {
                matchTimer.StartTimer(turnEnds);    
            }
            
            // Reset only after the start attempt, so each TurnTimerUpdate starts at most one
            // timer.
            turnEnds = -1;
        }
        
        private void UpdateBattleProcessGone()
        {
            // Checked every frame. Once the seconds of lost connection pass the limit, a match
            // completed by victory or surrender goes to game over, anything else exits the match,
            // and the game over signal is dispatched in both cases.
            if (battleNetworkService.secLostConnection > GameProperties.battleNetworkExitMatchOnDisconnected)
            {
                if (currentMatchServerState != null &&
                    (currentMatchServerState == MatchServerState.COMPLETED_VICTORY ||
                     currentMatchServerState == MatchServerState.COMPLETED_SURRENDER))
                {
                    // we have been in game so a game over is ok if the match is completed allredy 
                    battleFlowStateMachine.ChangeState<BattleFlowGameOverState>();
                }
                else
                {
                    // either no player won or no player setup done (cause no game over)
                    exitMatchSignal.Dispatch(new ExitMatchSignalParams(ExitMatchReason.CurrentMatchDeleted));
                }

                battleProcessAtGameOVerStateSignals.Dispatch();
            }
        }
        
        private void AddCommandToHistory(CommandVO commandVo)
        {
            // Ring buffer write: commandNr 5 goes to slot 4, and commandNr 21 also goes to slot 4,
            // replacing it.
            fastCommandHistoryWindow[(commandVo.commandNr - 1)%fastCommandHistoryWindowSize] = commandVo;
        }
        
        private void SendTurnMessage(BattleNetworkMessageType messageType, string data = null, int commandNr = -1)
        {
            // execute and send command only from this player
            // This data could be null and still be valid, for if command is an EndOfTurn command
            int turnNr = currentMatchService.currentMatch.state.currentTurn;
            
            var message = new BattleNetworkMessage(messageType, data, turnNr);
            message.commandNr = commandNr;
            
            // dont add -1 command nr, they are used for debug, reset player, and other visual commands
            if (commandNr != -1)
            {
                // add command to history
                var c = new CommandVO(commandNr, turnNr, data);
                AddCommandToHistory(c);
            }
            
            battleNetworkService.SendMessage(message);
        }

        /// <summary>
        /// Enters resync at most once per cycle; later calls return until ClearResyncMatchData. It
        /// drops queued outgoing messages, blocks sending, and moves player turn to turn ended or
        /// game over to resync. Other states are left as they are.
        /// </summary>
        public void GotoResyncState(ReSyncRequestTypeEnum reSyncRequestType, string message = null)
        {
            if (isResyncInProgress())
            {
                return;
            }
            
            // Loading into an existing match is an expected resync, so it sends no debug report.
            if (reSyncRequestType != ReSyncRequestTypeEnum.LoadInToExistingMatch)
            {
                clientMatchDebuggerService.SendDebugReport(DebugReportReason.GotoResyncState, message);
            }
            
            Logger.Log("Goto Resync state (then send resyncReq)", GameLoggerLevel.MATCH_SYNC);
            
            battleNetworkService.ClearMessagesToSend();
            gotoResyncState = true;
            // stop send out messages should be invoked from within a transition state before the resync data is applied
            battleNetworkService.stopSending = true;
            
            this.reSyncRequestType = reSyncRequestType;
            // The request text is kept only while debug reports are off; with reports on, the
            // request is sent without it.
            if (!GameProperties.battleNetworkSendDebugReport) 
            {
                this.reSyncRequestMessage = message;
            }
             
            if (battleFlowStateMachine.currentState is BattleFlowPlayerTurnState)
            {
                battleFlowStateMachine.ChangeState<BattleFlowPlayerTurnEndedState>();
            }
            else if (battleFlowStateMachine.currentState is BattleFlowGameOverState)
            {
                battleFlowStateMachine.ChangeState<BattleFlowResyncState>();
            }
        }

        /// <summary>
        /// Only one request is sent per wait. Sending is unblocked just for the request messages,
        /// the session token follows when loading into an existing match, and sending is then
        /// blocked again until ClearResyncMatchData.
        /// </summary>
        public void SendReSyncRequest()
        {
            if (waitingOnResyncData)
            {
                return;
            }
            
            Logger.Log("Resync request sent: " + reSyncRequestType + (reSyncRequestMessage == null ? string.Empty : " : " + reSyncRequestMessage), GameLoggerLevel.MATCH_SYNC);
            
            battleNetworkService.ClearMessagesToSend();
            battleNetworkService.stopSending = false;
            battleNetworkService.SendMessage(new BattleNetworkMessage(BattleNetworkMessageType.ResyncDataRequest, reSyncRequestMessage, (int) reSyncRequestType));
            if (reSyncRequestType == ReSyncRequestTypeEnum.LoadInToExistingMatch)
            {
                battleNetworkService.SendMessage(new BattleNetworkMessage(BattleNetworkMessageType.PlayerSessionToken, PlayerPrefs.GetString(PlayerPrefsString.TURBO_SESSION_TOKEN.key)));
            }
            
            waitingOnResyncData = true;
            battleNetworkService.stopSending = true;
        }

        /// <summary>
        /// True from GotoResyncState or a request until ClearResyncMatchData, including while data
        /// is held but not yet applied.
        /// </summary>
        public bool isResyncInProgress()
        {
            return resyncMatchData != null || waitingOnResyncData || gotoResyncState;
        }
        
        /// <summary>
        /// Returns the stored payload, or null outside a resync or before the data arrives.
        /// </summary>
        public ResyncMatchData GetResyncMatchData()
        {
            return resyncMatchData;
        }

        /// <summary>
        /// Ends the resync cycle. All three flags reset and sending resumes; the held create and
        /// last-sent flags are dropped so the next command starts fresh.
        /// </summary>
        public void ClearResyncMatchData()
        {
            Logger.Log("Clear Resync", GameLoggerLevel.MATCH_SYNC);
            gotoResyncState = false;
            waitingOnResyncData = false;
            resyncMatchData = null;
            battleNetworkService.stopSending = false;
            holdCreateCommand = null;
            holdCommandNr = -1;
            lastSentCommandWasGameOver = false;
            lastSentCommandWasEndTurn = false;
        }

        /// <summary>
        /// The data is applied at once only in the resync state. From game over or player turn, the
        /// state machine is moved to the resync or turn-ended state; in any other state the data
        /// simply stays stored for GetResyncMatchData.
        /// </summary>
        private void CheckIfWeCanDoResyncDirectly()
        {
            if (battleFlowStateMachine.currentState is BattleFlowResyncState)
            {
                var resyncState = (BattleFlowResyncState) battleFlowStateMachine.currentState;
                resyncState.DoResync(resyncMatchData);
            }
            else if (battleFlowStateMachine.currentState is BattleFlowGameOverState)
            {
                battleFlowStateMachine.ChangeState<BattleFlowResyncState>();
            }
            else if (battleFlowStateMachine.currentState is BattleFlowPlayerTurnState)
            {
                battleFlowStateMachine.ChangeState<BattleFlowPlayerTurnEndedState>();
            }
        }

        //-----------------------------------
        // Sanity check
        //-----------------------------------


        private CommandVO[] fastCommandHistoryWindow = new CommandVO[fastCommandHistoryWindowSize];

        /// <summary>
        /// Last GameOverState payload, set by HandleGameOverStateMessage; null until one arrives.
        /// </summary>
        public GameOverStateData gameOverStateData { get; private set; }
    }
}

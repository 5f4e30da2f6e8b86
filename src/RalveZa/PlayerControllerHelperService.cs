/*
 * Replays the other player's tile selections received over the battle network and opens or closes
 * HQ building views. Messages from visualSyncMessage go into a queue that a per-frame loop drains
 * one at a time. The loop is started in PostConstruct and ended by Cleanup, and it dispatches only
 * while the command service is idle and at least TIME_BETWEEN_DISPATCH seconds apart.
 * CpuPlayerController also calls EnemyTileSelected and EnemyTileUnSelected directly, and
 * openBuildingGO tracks the single building view kept open.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace RalveZa
{
    public class PlayerControllerHelperService : IPlayerControllerHelperService
    {
        [Inject]
        public IPlayerCommandService playerCommandService {get;set;}

        [Inject]
        public IOperationExecutor operationExecutor {get;set;}

        [Inject]
        public ICurrentMatchService currentMatchService {get;set;}

        [Inject]
        public IBattleNetworkMessageService battleNetworkMessageService {get;set;}

        [Inject]
        public EnemyPlayerSelectedTileSignal enemyPlayerSelectedTileSignal { get;set;}

        [Inject]
        public IGameObjectService<BuildingModel> buildingGameObjectService {get;set;}

        [Inject]
        public UnitActionSystemController unitActionSystemController {get;set;}

        /// <summary>
        /// At most one building view is open at a time, and OpenBuilding and CloseBuilding keep
        /// this field in step with it.
        /// </summary>
        private GameObject openBuildingGO;

        bool stopUpdateLoop;
        /// <summary>
        /// This is a FIFO of pending visual messages. It is cleared whenever the loop starts or
        /// stops, so messages from an earlier run are dropped.
        /// </summary>
        Queue<BattleNetworkMessage> visualSyncMessageQueue = new Queue<BattleNetworkMessage>();

        float dispatchTimer;
        const float TIME_BETWEEN_DISPATCH = 0.2f;

        [PostConstruct]
        public void PostConstruct()
        {
            StartUpdateLoop();

            //listen all time to receiving visual messages
            battleNetworkMessageService.visualSyncMessage.AddListener(OnVisualSyncMessage);
        }

        public void Cleanup()
        {
            battleNetworkMessageService.visualSyncMessage.RemoveListener(OnVisualSyncMessage);
            StopUpdateLoop();
        }

        private void OnVisualSyncMessage(BattleNetworkMessage message)
        {
            AddVisualSyncMessage(message);
        }

        #region update loop

        private void StartUpdateLoop()
        {
            stopUpdateLoop = false;
            visualSyncMessageQueue.Clear();
            operationExecutor.Execute(UpdateLoop());
        }

        private void StopUpdateLoop()
        {
            stopUpdateLoop = true;
            visualSyncMessageQueue.Clear();
        }

        private IEnumerator UpdateLoop()
        {
            while (true)
            {
                if (stopUpdateLoop)
                    yield break;
                try
                {
                    UpdateDispatchVisualSyncMessage();
                }
                catch (Exception e)
                {
                    Logger.Error(e.Message);
                    Logger.Error(e.StackTrace);
                }
                yield return null;
            }
        }
        #endregion


        private void UpdateDispatchVisualSyncMessage()
        {
            if (!playerCommandService.IsIdle())
            {
                // While a command is running, the timer is held at 0.2 seconds, so a queued
                // message is shown no sooner than 0.2 seconds after the service becomes idle.
                dispatchTimer = TIME_BETWEEN_DISPATCH;
                return;
            }

            // The countdown uses unscaled time, so Time.timeScale does not change the spacing. At
            // 60 frames per second, about 12 idle frames pass between messages.
            dispatchTimer -= Time.unscaledDeltaTime;
            if (dispatchTimer > 0.0f)
                return;
            // With an empty queue the timer keeps dropping below zero, so a message that arrives
            // later is dispatched on its first idle frame.
            if (visualSyncMessageQueue.Count == 0)
                return;

            var message = visualSyncMessageQueue.Dequeue();
            ExecuteVisualSyncMessage(message);
            dispatchTimer = TIME_BETWEEN_DISPATCH;
        }

        private void ExecuteVisualSyncMessage(BattleNetworkMessage visualMessage)
        {
            // Only TileSelected, whose LocationVO uid names a grid tile, and TileUnSelected are
            // acted on. Other message types are ignored.
            switch (visualMessage.messageType)
            {
                case BattleNetworkMessageType.TileSelected:
                    {
                        var location = visualMessage.GetData<LocationVO>();
                        var selectedTile = currentMatchService.currentMatch.map.grid.GetTileByUid(location.uid);
                        EnemyTileSelected(selectedTile);
                        break;
                    }
                case BattleNetworkMessageType.TileUnSelected:
                    {
                        EnemyTileUnSelected();
                        break;
                    }
            }
        }

        /// <summary>
        /// Messages added here join the same queue as those from the network listener and wait for
        /// the same idle and spacing checks.
        /// </summary>
        public void AddVisualSyncMessage(BattleNetworkMessage message)
        {
            visualSyncMessageQueue.Enqueue(message);
        }

        public void ClearVisaulSyncMessageQueue()
        {
            visualSyncMessageQueue.Clear();
        }

        /// <summary>
        /// Selecting a tile whose unit has class HQ opens that tile's building view, and any other
        /// tile closes the open one. The signal is dispatched either way, with false as its second
        /// argument.
        /// </summary>
        public void EnemyTileSelected(TileModel selectedTile)
        {
            if (selectedTile.unit != null && selectedTile.unit.unitClass == "HQ")
            {
                OpenBuilding(selectedTile);
            }
            else
            {
                CloseBuilding();
            }
            
            enemyPlayerSelectedTileSignal.Dispatch(selectedTile,false);
        }

        public void EnemyTileUnSelected()
        {
            // A null tile on the same signal clears the selection, and any open building stays
            // open.
            enemyPlayerSelectedTileSignal.Dispatch(null, false);
        }


        /// <summary>
        /// Opening a different building closes the old one first, and reopening the same one calls
        /// Open on it again. A tile without building terrain just closes whatever is open.
        /// </summary>
        public void OpenBuilding(TileModel selectedTile)
        {
            var building = selectedTile.terrain as BuildingModel;
            if (building != null)
            {
                var newBuildingView = buildingGameObjectService.GetGameObject(building, false);
                if (newBuildingView != openBuildingGO)
                {
                    CloseBuilding();
                }

                openBuildingGO = newBuildingView;
                var buildingMediator = openBuildingGO.GetComponent<BuildingMediator>();
                buildingMediator.Open();
            }
            else
            {
                CloseBuilding();
            }
        }

        public void CloseBuilding()
        {
            // Does nothing when no building is open. Otherwise it closes the view through its
            // BuildingMediator and forgets it.
            if (openBuildingGO != null)
            {
                var buildingMediator = openBuildingGO.GetComponent<BuildingMediator>();
                buildingMediator.Close();
                openBuildingGO = null;
            }
        }
    }
}

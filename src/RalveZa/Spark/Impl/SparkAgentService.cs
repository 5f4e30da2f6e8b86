using System;
using System.Collections.Generic;
using strange.extensions.injector.api;
using RalveZa.Spark.Data;
using RalveZa.Spark.Utils;
using UnityEngine;

namespace RalveZa.Spark.Impl
{
    /// <summary>
    /// Plays the CPU player's turns with one agent, built from the asset that GameProperties names:
    /// the agent thinks of an action, its commands go out one at a time through
    /// AICommandGeneratedSignal, and each AICommandExecutedSignal lets the next one go, until the
    /// agent ends the turn. SetupAI's excluded turns are left to the match's triggers.
    /// </summary>
    public class SparkAgentService : MonoBehaviour, ISparkAgentService
    {
        [Inject(GameSceneInjection.MATCH_INJECTION_BINDER)]
        public ICrossContextInjectionBinder matchContextBinder { get; set; }

        [Inject]
        public AICommandGeneratedSignal aiCommandGeneratedSignal { get; set; }

        [Inject]
        public AICommandExecutedSignal aiCommandExecutedSignal { get; set; }

        /// <summary>
        /// -1: the AI never plays; 0: it plays every turn; else the turns it leaves out.
        /// </summary>
        private const int NEVER = -1;

        public bool initialized { get; private set; }

        private ISparkAgent agent;
        private List<int> excludedTurns = new List<int>();
        private PlayerStateModel player;
        private MatchModel match;
        private Action<List<IPlayerCommand>> thinkCallback;
        private readonly Queue<IPlayerCommand> commandsToSend = new Queue<IPlayerCommand>();
        private IPlayerCommand sentCommand;

        public void Init(List<int> excludes, int difficulty, MatchModel match)
        {
            excludedTurns = excludes;
            this.match = match;
            SparkLogger.Log("AI set up at level " + difficulty, (int)LogLevel.Info);
            ReInit();
        }

        public void ReInit()
        {
            if (agent == null)
            {
                agent = (ISparkAgent)matchContextBinder.injector.Inject(new SparkAgent());
                GameObject agentContainer = GameObjectUtil.AddChild(gameObject, new GameObject("SparkAgent")).gameObject;
                agent.Init(agentContainer, Resources.Load<SparkAsset>(GameProperties.sparkAssetToLoad), new SparkAgentThinkOptions());
            }

            aiCommandExecutedSignal.RemoveListener(OnCommandExecuted);
            aiCommandExecutedSignal.AddListener(OnCommandExecuted);
            initialized = true;
        }

        /// <summary>
        /// The callback gets the commands of each action the agent takes.
        /// </summary>
        public void Think(PlayerStateModel player, MatchModel match, Action<List<IPlayerCommand>> callback)
        {
            this.player = player;
            this.match = match;
            thinkCallback = callback;

            int turn = match.state.currentTurn;
            if (excludedTurns.Contains(NEVER) || excludedTurns.Contains(turn))
            {
                SparkLogger.Log("AI does not play turn " + turn, (int)LogLevel.Info);
                return;
            }

            ExecuteAI();
        }

        /// <summary>
        /// Plays the turn of the player last given to Think.
        /// </summary>
        public void ExecuteAI()
        {
            if (!initialized)
            {
                ReInit();
            }

            commandsToSend.Clear();
            sentCommand = null;
            agent.SetupNewTurn(player, match);
            ThinkNextAction();
        }

        public void StopAI()
        {
            initialized = false;
            commandsToSend.Clear();
            sentCommand = null;
            if (aiCommandExecutedSignal != null)
            {
                aiCommandExecutedSignal.RemoveListener(OnCommandExecuted);
            }
        }

        private void ThinkNextAction()
        {
            agent.blackboard.Clear(SparkBlackboardStorageScope.Action);
            agent.Think(OnActionThought);
        }

        private void OnActionThought(List<IPlayerCommand> commands)
        {
            if (!initialized)
            {
                return;
            }

            if (thinkCallback != null)
            {
                thinkCallback(commands);
            }

            foreach (IPlayerCommand command in commands)
            {
                commandsToSend.Enqueue(command);
            }
            SendNextCommand();
        }

        private void SendNextCommand()
        {
            if (commandsToSend.Count == 0)
            {
                ThinkNextAction();
                return;
            }

            sentCommand = commandsToSend.Dequeue();
            aiCommandGeneratedSignal.Dispatch(sentCommand);
        }

        /// <summary>
        /// The turn is over once the end of turn the agent sent has been executed.
        /// </summary>
        private void OnCommandExecuted(IPlayerCommand command)
        {
            if (!initialized || sentCommand == null || sentCommand is EndTurnPlayerCommand)
            {
                return;
            }

            SendNextCommand();
        }

        private void Update()
        {
            if (agent != null && initialized)
            {
                agent.Update();
            }
        }
    }
}

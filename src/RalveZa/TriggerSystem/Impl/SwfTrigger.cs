using System.Collections;
using System.Collections.Generic;
using RalveZa.TriggerSystem.Impl.Actions;
using RalveZa.TriggerSystem.Impl.Events;
using strange.extensions.injector.api;
using UnityEngine;

namespace RalveZa.TriggerSystem.Impl
{
    /// <summary>
    /// One trigger at run time: its actions run one after another, each to its end. An action
    /// deeper than the logic action before it belongs to that action's block (an If's body). A
    /// trigger with no events runs once, from the first frame after its activation; one with
    /// events runs each time one of them is dispatched, unless it is running already. An event
    /// that names a player is written as its name, a dot and the PlayerTypeEnum it hears
    /// ("PlayerTurnStateEntered.Any"). Other actions reach it by name through the goto, break and
    /// stop signals.
    /// </summary>
    public class SwfTrigger : MonoBehaviour
    {
        /// <summary>
        /// A player's turn state is entered (BattleFlowPlayerTurnStateEnteredSignal): the player is
        /// the match's current one.
        /// </summary>
        public const string PLAYER_TURN_STATE_ENTERED = "PlayerTurnStateEntered";

        /// <summary>
        /// Home is presented (HqPresentedSignal).
        /// </summary>
        public const string HQ_PRESENTED = "HqPresented";

        [Inject] public GotoTriggerEventSignal gotoTriggerEventSignal { get; set; }
        [Inject] public BreakTriggerEventSignal breakTriggerEventSignal { get; set; }
        [Inject] public StopTriggerEventSignal stopTriggerEventSignal { get; set; }
        [Inject] public GenericEnumTriggerEventSignal genericEnumTriggerEventSignal { get; set; }
        [Inject] public GenericStringTriggerEventSignal genericStringTriggerEventSignal { get; set; }
        [Inject] public BattleFlowPlayerTurnStateEnteredSignal playerTurnStateEnteredSignal { get; set; }
        [Inject] public HqPresentedSignal hqPresentedSignal { get; set; }
        [Inject(GameSceneInjection.INJECTION_BINDER)] public ICrossContextInjectionBinder injectionBinder { get; set; }

        public string triggerName { get; private set; }

        /// <summary>
        /// Index of the action being run.
        /// </summary>
        public int currentIndex { get; private set; }

        private List<string> events;
        private List<ITriggerValue> conditions;
        private List<TriggerAction> actions;
        private List<int> depths;

        private bool isActive;
        private bool hasStarted;
        private bool isRunning;
        private int runCount;
        private bool isStopped;
        private int jumpIndex = -1;
        private TriggerAction runningAction;

        public void Init(string triggerName, List<string> events, List<ITriggerValue> conditions, List<TriggerAction> actions, List<int> depths)
        {
            this.triggerName = triggerName;
            this.events = events ?? new List<string>();
            this.conditions = conditions;
            this.actions = actions;
            this.depths = depths;
        }

        public void Activate()
        {
            gotoTriggerEventSignal.AddListener(OnGoto);
            breakTriggerEventSignal.AddListener(OnBreak);
            stopTriggerEventSignal.AddListener(OnStop);
            genericEnumTriggerEventSignal.AddListener(OnGenericEnumEvent);
            genericStringTriggerEventSignal.AddListener(OnEvent);
            playerTurnStateEnteredSignal.AddListener(OnPlayerTurnStateEntered);
            hqPresentedSignal.AddListener(OnHqPresented);

            isActive = true;
            if (hasStarted && events.Count == 0)
            {
                Run();
            }
        }

        /// <summary>
        /// A trigger with no events starts once every trigger activated with it listens.
        /// </summary>
        private void Start()
        {
            hasStarted = true;
            if (isActive && events.Count == 0)
            {
                Run();
            }
        }

        /// <summary>
        /// Ends the running action and the trigger for good: no event starts it again.
        /// </summary>
        public void Stop()
        {
            isStopped = true;
            Interrupt();
            RemoveListeners();
        }

        /// <summary>
        /// Evaluates the If's condition: true goes on into its block, false jumps past it.
        /// </summary>
        public int Execute_IfAndElseIf(int logicIndex, int conditionIndex)
        {
            bool condition = (bool)conditions[conditionIndex].GetValue();
            Logger.Log(triggerName + ": If (Condition #" + conditionIndex + ") is " + condition, TriggerLoggerLevel.TriggerSystem);
            return condition ? logicIndex : BlockEnd(logicIndex);
        }

        private void Run()
        {
            if (isRunning || isStopped)
            {
                return;
            }

            isRunning = true;
            runCount++;
            StartCoroutine(RunActions(runCount));
        }

        /// <summary>
        /// A logic action answers the index to go on from, its own index meaning the next one. When
        /// a block ends, its logic action's PostExecute answers the action whose block is then left.
        /// </summary>
        private IEnumerator RunActions(int run)
        {
            Stack<int> openBlocks = new Stack<int>();
            int index = 0;

            while (IsCurrentRun(run) && (index < actions.Count || openBlocks.Count > 0))
            {
                if (openBlocks.Count > 0 && (index >= actions.Count || depths[index] <= depths[openBlocks.Peek()]))
                {
                    currentIndex = openBlocks.Pop();
                    index = BlockEnd(((LogicTriggerAction)actions[currentIndex]).PostExecute(this));
                    continue;
                }

                currentIndex = index;
                TriggerAction action = actions[index];
                LogicTriggerAction logicAction = action as LogicTriggerAction;

                if (logicAction != null)
                {
                    int next = logicAction.ExecuteLogic(this);
                    if (next == index)
                    {
                        next = index + 1;
                        if (next < actions.Count && depths[next] > depths[index])
                        {
                            openBlocks.Push(index);
                        }
                    }
                    index = next;
                }
                else
                {
                    runningAction = action;
                    IEnumerator execution = action.Execute();
                    while (IsCurrentRun(run) && jumpIndex < 0 && execution.MoveNext())
                    {
                        yield return execution.Current;
                    }
                    runningAction = null;
                    index++;
                }

                if (jumpIndex >= 0)
                {
                    index = jumpIndex;
                    jumpIndex = -1;
                    openBlocks.Clear();
                }
            }

            if (run == runCount)
            {
                isRunning = false;
            }
        }

        /// <summary>
        /// A run that was broken or stopped ends at its next step, even when a new run has started.
        /// </summary>
        private bool IsCurrentRun(int run)
        {
            return isRunning && run == runCount;
        }

        /// <summary>
        /// The first index after the block of the action at the given index.
        /// </summary>
        private int BlockEnd(int index)
        {
            int end = index + 1;
            while (end < actions.Count && depths[end] > depths[index])
            {
                end++;
            }
            return end;
        }

        private void Interrupt()
        {
            isRunning = false;
            if (runningAction != null)
            {
                runningAction.Stop();
            }
        }

        private void OnGoto(string name, string label)
        {
            if (name != triggerName)
            {
                return;
            }

            for (int i = 0; i < actions.Count; i++)
            {
                LabelTriggerAction labelAction = actions[i] as LabelTriggerAction;
                if (labelAction != null && labelAction.GetLabel() == label)
                {
                    jumpIndex = i;
                    if (runningAction != null)
                    {
                        runningAction.Stop();
                    }
                    return;
                }
            }

            Logger.Warn(triggerName + ": no label " + label);
        }

        /// <summary>
        /// Ends the current run; the trigger runs again on its next event.
        /// </summary>
        private void OnBreak(string name)
        {
            if (name == triggerName)
            {
                Interrupt();
            }
        }

        private void OnStop(string name)
        {
            if (name == triggerName)
            {
                Stop();
            }
        }

        private void OnGenericEnumEvent(GenericEnumForTriggerEventEnum triggerEvent)
        {
            OnEvent(triggerEvent.ToString());
        }

        private void OnEvent(string triggerEvent)
        {
            if (events.Contains(triggerEvent))
            {
                Run();
            }
        }

        private void OnHqPresented()
        {
            OnEvent(HQ_PRESENTED);
        }

        private void OnPlayerTurnStateEntered()
        {
            MatchModel match = injectionBinder.GetInstance<ICurrentMatchService>().currentMatch;
            OnPlayerEvent(PLAYER_TURN_STATE_ENTERED, match.state.currentPlayerState.id);
        }

        /// <summary>
        /// The player is the local one when it is the user, else the opponent.
        /// </summary>
        private void OnPlayerEvent(string triggerEvent, string playerId)
        {
            PlayerTypeEnum player = playerId == injectionBinder.GetInstance<IUserModel>().id ? PlayerTypeEnum.Local : PlayerTypeEnum.Opponent;
            if (events.Contains(triggerEvent + "." + player) || events.Contains(triggerEvent + "." + PlayerTypeEnum.Any))
            {
                Run();
            }
        }

        private void RemoveListeners()
        {
            gotoTriggerEventSignal.RemoveListener(OnGoto);
            breakTriggerEventSignal.RemoveListener(OnBreak);
            stopTriggerEventSignal.RemoveListener(OnStop);
            genericEnumTriggerEventSignal.RemoveListener(OnGenericEnumEvent);
            genericStringTriggerEventSignal.RemoveListener(OnEvent);
            playerTurnStateEnteredSignal.RemoveListener(OnPlayerTurnStateEntered);
            hqPresentedSignal.RemoveListener(OnHqPresented);
        }

        private void OnDestroy()
        {
            if (gotoTriggerEventSignal != null)
            {
                RemoveListeners();
            }
        }
    }
}

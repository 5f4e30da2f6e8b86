/*
 * Handles player commands immediately rather than buffering them. Each command dispatches the
 * executed signal and is then completed. Switching the mode to Off completes and drops anything
 * held in the queue.
 */
using System.Collections.Generic;
using RalveZa.BattleCore;

namespace RalveZa
{
    public class BattleCorePlayerCommandExecutor : IPlayerCommandExecutor
    {
        private Queue<CommandExecution> commandQueue;

        public BattleCorePlayerCommandExecutor()
        {
            commandQueue = new Queue<CommandExecution>();
        }

        [Inject] public HandleCommandExecutedSignal handleCommandExecutedSignal { get; set; }

        public bool IsIdle => commandQueue.Count == 0;
        public CommandExecution currentCommand { get; private set; }

        public void SetMode(PlayerCommandExecutionMode executionMode)
        {
            // Only Off has an effect; other modes leave the queue untouched.
            if (executionMode == PlayerCommandExecutionMode.Off)
            {
                foreach (CommandExecution commandExecution in commandQueue)
                {
                    commandExecution.Complete();
                }

                this.ClearCommandQueue();
            }
        }

        public void QueueCommand(CommandExecution newCommand)
        {
            // The signal fires before Complete, so listeners see the command before it is marked
            // finished.
            handleCommandExecutedSignal.Dispatch(newCommand);
            newCommand.Complete();
        }


        public void ClearCommandQueue()
        {
            commandQueue.Clear();
        }

        public void HardResync()
        {
        }
    }
}

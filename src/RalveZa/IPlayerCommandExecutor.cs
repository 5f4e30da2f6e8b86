/*
 * Queues CommandExecutions, exposing the current one and idle state, with a mode and hard resync.
 */
namespace RalveZa
{
    public interface IPlayerCommandExecutor
    {
        void SetMode(PlayerCommandExecutionMode executionMode);

        CommandExecution currentCommand { get; }

        void QueueCommand(CommandExecution newCommand);

        bool IsIdle { get; }

        void HardResync();
    }
}

/*
 * Starts a player controller from the battle flow blackboard and stops it.
 */
namespace RalveZa
{
    public interface IPlayerControllerService
    {
        void StartPlayerController (BattleFlowBlackboard battleFlowBlackboard);

        void StopPlayerController();
    }
}

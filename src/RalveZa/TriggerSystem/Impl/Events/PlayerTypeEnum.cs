/*
 * Which player an event concerns: local, opponent, or either one.
 */
namespace RalveZa.TriggerSystem.Impl.Events
{
    public enum PlayerTypeEnum
    {
        Local,
        Opponent,
        Any
    }
}

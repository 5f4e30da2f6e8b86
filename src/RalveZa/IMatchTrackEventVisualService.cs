/*
 * Declares one entry point that handles a command tuple's track-event result.
 */
namespace RalveZa
{
    public interface IMatchTrackEventVisualService
    {
        void HandleTracksEventResult(CommandTuple ct);
    }
}

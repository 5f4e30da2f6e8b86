/*
 * Receives track event results produced by match commands and turns them into achievement
 * notifications on the visual side, for PVP matches only. PostConstruct records the device user's
 * id in the static localPlayer of MatchTrackEventService. A handled result may notify the rewards
 * service, and its new total is kept per track event id in a dictionary owned by this instance.
 */
using strange.extensions.mediation.impl;
using System.Collections.Generic;

namespace RalveZa
{
public class MatchTrackEventVisualService : View, IMatchTrackEventVisualService
{
    /// <summary>
    /// Holds one TrackEvent per id, and its total is replaced by the newest result rather than
    /// added to.
    /// </summary>
    private Dictionary<string, TrackEvent> trackEvents = new Dictionary<string, TrackEvent>();

    [Inject]
    public IUserModel userModel { get; set; }
    [Inject]
    public IGameObjectService<UnitModel> unitGameObjectService { get; set; }
    [Inject]
    public IGameObjectService<BuildingModel> buidlingGameObjectService { get; set; }

    [Inject]
    public ICurrentMatchService currentMatchService { get; set;}

    [Inject]
    public IRewardsService rewardsService { get; set;}

    [PostConstruct]
    public void PostConstruct()
    {
        MatchTrackEventService.localPlayer = userModel.id;
        BattleCoreLogger.Log("MatchTrackEventVisualService PostConstruct.", BattleCoreLoggerType.COMMAND);
    }

    public void HandleTracksEventResult(CommandTuple ct)
    {
        // Non-PVP matches skip both the notifications and the bookkeeping of totals.
        if (!currentMatchService.IsPVPMatch())
        {
            return;
        }

        CommandTrackEventResult result = ct.result.commandTrackEventResult;

        if (ct.result.commandTrackEventResult == null)
        {
            return;
        }

        foreach (TrackEventResult trackEventResult in result.trackEventResults)
        {
            Logger.Log("Visual side received achievement: " + trackEventResult.trackEventId + " : " + trackEventResult.amount);

            // Results tied to a unit, and the three listed ids even without a unit, send a
            // notification; all other results only update totals.
            if (trackEventResult.unit != null)
            {
                Logger.Log("Visual side received achievement: " + trackEventResult.unit.unitClass);

                HandleUnitTrackEvent(trackEventResult);
            }
            else if (trackEventResult.trackEventId == "achevent_senso_killstreak"
                || trackEventResult.trackEventId == "achevent_zombie_zombboyz")
            {
                HandleUnitTrackEvent(trackEventResult);
            }
            else if (trackEventResult.trackEventId == "achevent_neuromancer")
            {
                HandleUnitTrackEvent(trackEventResult);
            }
            
            string trackEventId = trackEventResult.trackEventId;

            TrackEvent te;
            // The first sighting of an id creates its entry, and later ones overwrite the total
            // with newTotal.
            if (!trackEvents.TryGetValue(trackEventId, out te))
            {
                trackEvents.Add(trackEventId, new TrackEvent(trackEventId, trackEventResult.newTotal));
            }
            else
            {
                te.total = trackEventResult.newTotal;
            }
        }
    }

    private void HandleUnitTrackEvent(TrackEventResult trackEventResult)
    {
        rewardsService.SendUnitAchievementVisualNotification(trackEventResult);
    }
}
}

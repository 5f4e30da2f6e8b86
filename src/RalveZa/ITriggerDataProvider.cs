/*
 * Extends a match data provider of trigger collections with trigger lookups by type and trigger
 * scripts for given match settings.
 */
using System.Collections.Generic;
using RalveZa.TriggerSystem.Impl;

namespace RalveZa
{
    public interface ITriggerDataProvider : IMatchDataProvider<SwfTriggerCollectionVO>
    {
        List<string> GetTriggersOfType(TriggerType triggerType);
        List<TriggerScriptInfo> GetTriggerFromMatch(MatchSettingsVO settings);
    }
}

/*
 * Gets the trigger scripts for the current match settings and initializes them into the match
 * scene's trigger and action containers under the MATCH_TRIGGERS group. This works only when the
 * trigger service also implements ITriggerInitializer; otherwise the command throws.
 */
using strange.extensions.command.impl;
using RalveZa.TriggerSystem;
using RalveZa;

public class LoadMatchTriggersCommand : Command
{
    [Inject]
    public ITriggerService triggerService { get; set; }
    [Inject]
    public ITriggerDataProvider triggerDataProvider { get; set; }
    [Inject]
    public ITriggerDataLoader triggerDataLoader { get; set; }
    [Inject]
    public MatchModel paramMatch { get; set; }

    public override void Execute()
    {
        MatchSceneRoot matchSceneRoot = (MatchSceneRoot)GameScene.MATCH.contextView;
        var triggerScripts = triggerDataProvider.GetTriggerFromMatch(paramMatch.settings.vo);

        // The type test and the as cast check the same interface, so the cast below is non-null
        // inside this branch.
        if (triggerService is RalveZa.TriggerSystem.Impl.ITriggerInitializer)
        {
            var triggerInitializer = triggerService as RalveZa.TriggerSystem.Impl.ITriggerInitializer;
            triggerInitializer.InitializeTriggers(matchSceneRoot.triggerContainer, matchSceneRoot.actionContainer, triggerScripts, "MATCH_TRIGGERS", triggerDataLoader);
        }
        else
        {
            throw new System.Exception("ITriggerInitializer is not implemented in TriggerService, this will cause all sort of trigger issues!");
        }
         
    }
}

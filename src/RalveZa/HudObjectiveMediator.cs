/*
 * Fills the objective HUD view with a title and description, and shows or clears them as brick
 * speech. On registration it resolves the match's trigger ids through the trigger data provider,
 * takes the first objective trigger and sets its localized name and description. Later text
 * arrives through the set-objective-text signal, which overwrites the view. The toggle signal
 * always reads whatever text the view holds at that moment.
 */
using System.Linq;
using RalveZa.TriggerSystem.Impl;
using UnityEngine;

namespace RalveZa
{
    public class HudObjectiveMediator : ListenerMediator
    {
        [Inject] public HudObjectiveView view { get; set; }

        [Inject] public ICurrentMatchService currentMatchService { get; set; }

        [Inject] public ITriggerDataProvider triggerDataProvider { get; set; }
        
        [Inject] public BrickSetSpeechSignal brickSetSpeechSignal { get; set; }

        [Inject] public BrickClearSpeechSignal brickClearSpeechSignal { get; set; }

        [Inject] public HudSetObjectiveTextSignal setObjectiveTextSignal { get; set; }

        [Inject] public HudToggleObjectiveDescriptionSignal toggleObjectiveDescriptionSignal { get; set; }

        public override void OnRegister()
        {
            base.OnRegister();
            MatchModel matchModel = currentMatchService.currentMatch;
            
            // Null ids and ids the provider does not know are dropped before indexing, so the
            // lookup never fails on them; the order of triggerIds is kept, which decides which
            // objective counts as first.
            var trigs = matchModel.settings.triggerIds.Where(id => id != null && triggerDataProvider.ContainsKey(id)).Select(id => triggerDataProvider[id]).ToList();
            var trigObjective = trigs.FirstOrDefault(t => t.type == TriggerType.OBJECTIVE.typeId);
            
            // A match with no objective trigger leaves the view text unset until the signal
            // supplies it.
            if (trigObjective != null)
            {
                string objectiveTitle = Localization.Get(trigObjective.name);
                // The description is formatted with 0 as its first argument, giving the
                // objective's starting value.
                string objectiveDesc = Localization.Format(trigObjective.description, 0);
                SetObjectiveText(objectiveTitle, objectiveDesc);
            }
        }

        protected override void RegisterListeners()
        {
            base.RegisterListeners();
            RegisterListener<string, string>(setObjectiveTextSignal, SetObjectiveText);
            RegisterListener<bool>(toggleObjectiveDescriptionSignal, OnToggleObjectiveDescription);
        }

        private void SetObjectiveText(string title, string description)
        {
            view.objectiveTitle = title;
            view.objectiveDescription = description;
        }

        private void OnToggleObjectiveDescription(bool visible)
        {
            // Hiding reverts the speech to what was shown before; showing sends the view's current
            // title, description and display duration.
            if (!visible)
            {
                brickClearSpeechSignal.Dispatch(BrickClearSpeechType.RevertToPrevious);
            }
            else
            {
                brickSetSpeechSignal.Dispatch(new BrickSpeechParams(view.objectiveTitle, view.objectiveDescription, view.objectiveDescriptionDisplayDuration));
            }
        }
    }
}

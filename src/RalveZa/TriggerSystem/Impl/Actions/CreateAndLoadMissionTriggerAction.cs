/*
 * Requests creation of the mission match whose ID is in parameter 0. It then yields once per frame
 * while the promise returned by the match service is still pending, so the trigger sequence
 * resumes only after the request settles.
 */
using System.Collections;
using Microsoft.Win32.SafeHandles;
using RalveZa.Utils;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    [TriggerAction("CreateAndLoadMission", "Create or load mission", "Ftue", "Creates or loads a mission match",
        "    Create or load the mission with id ({0}).")]
    public class CreateAndLoadMissionTriggerAction : TriggerAction
    {
        [Inject]
        public IMessageService messageService {get;set;}
        
        [Inject]
        public IMatchService matchService {get;set;}
        
        [Inject] public ICurrentMatchService currentMatchService { get; set; }
        
        [Inject]
        public IMissionDataProvider missionData { get; set; }

        [Inject]
        public INavigationService navigationService { get; set; }
        
        [Inject]
        public IBundledTexturesLibrary bundledTextureLibrary { get; set; }
        
        [TriggerParam(0, "Mission ID")]
        private string missionId
        {
            get { return GetParamValue<string>(0); }
        }

        private bool waitingForMatch;
        
        public override IEnumerator Execute()
        {
            var matchCreationPromise = matchService.CreateMissionMatch(missionId);
            
            // The loop ends on any state other than Pending, so this action finishes the same way
            // whether the promise succeeded or failed.
            while (matchCreationPromise.State == strange.extensions.promise.impl.BasePromise.PromiseState.Pending)
            {
                yield return null;
            }
        }
    }
}

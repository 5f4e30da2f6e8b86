/*
 * Initializes the mission list view once config is ready, and marks a mission as viewed whenever a
 * practice match is shown for it.
 */
using UnityEngine;

namespace RalveZa
{
    public class MissionListPanelMediator : ListenerMediator
    {
		[Inject]
        public MissionListPanelView view { get; set; }

        [Inject]
        public ShowPuzzleMatchSignal showPracticeMatchSignal { get; set; }

        protected override void RegisterListeners()
        {
            base.RegisterListeners();

            // The signal's payload carries the mission id that is recorded as viewed.
            RegisterListener<PuzzleMissionStateData>(showPracticeMatchSignal, OnMissionViewed);

        }
        protected override void OnConfigReady() 
        {
            base.OnConfigReady();

            view.Init();

        }

        private void OnMissionViewed(PuzzleMissionStateData missionData)
        {
            view.SetMissionAsViewed(missionData.missionId);

        }
    }
}

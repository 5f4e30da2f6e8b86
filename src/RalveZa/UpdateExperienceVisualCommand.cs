/*
 * Updates the info bar's experience display. When a source object is given, a temporary child of
 * the profile view plays a trail from the source's position to the level label. The experience
 * progress signal then gets the user's xp, and UpdateLevel coroutines are queued while the visual
 * level trails the user's level. Each UpdateLevel computes the next visual level, signals it,
 * shows it, waits a frame and sends a level-up analytics record. Nothing happens when the info bar
 * metadata or its view is missing.
 */
using System.Collections;
using UnityEngine;
using strange.extensions.command.impl;

namespace RalveZa
{
    public class UpdateExperienceVisualCommand : Command
    {
        [Inject] public UpdateExperienceVisualParam paramUpdateXP { get; set; }

        [Inject] public IOperationExecutor executor { get; set; }
        [Inject] public IUserModel userModel { get; set; }
        [Inject] public INavigationService navigationService { get; set; }
        [Inject] public IInventoryService inventoryService { get; set; }
        [Inject] public UpdateExperienceProgressSignal updateExperienceProgressSignal { get; set; }
        [Inject] public UpdateLevelProgressSignal updateLevelProgressSignal { get; set; }
        [Inject] public ITravelTrailsService trailsService { get; set; }

        /// <summary>
        /// Set in Execute and read by every queued UpdateLevel coroutine.
        /// </summary>
        private InfoBarPlayerProfileView playerProfileView;

        public override void Execute()
        {
            UIViewControllerMetaData uiInfoBarMetaData = UIPrefabDataBase.ViewByViewId(ViewId.INFO_BAR);
            // Returns early when the info bar has no metadata or no view yet.
            if (uiInfoBarMetaData == null || uiInfoBarMetaData.view == null)
            {
                return;
            }

            var infoBarView = UIPrefabDataBase.ViewByViewId(ViewId.INFO_BAR).view.GetComponent<InfoBarView>();
            this.playerProfileView = infoBarView.playerProfileView;
            if(paramUpdateXP.source != null)
            {
                // Created under the profile view only as the trail's start point, placed at the
                // source's world position.
                var dummyXP = NGUITools.AddChild(this.playerProfileView.gameObject);
                dummyXP.name = "dummy_travelling_xp";
                dummyXP.transform.position = paramUpdateXP.source.transform.position;
                trailsService.PlayTrail(dummyXP, this.playerProfileView.playerLevelLabel.gameObject, TrailType.Generic);
            }

            updateExperienceProgressSignal.Dispatch(userModel.xp);

            // Queues UpdateLevel runs while the profile view's visual level is below the user's
            // level; for example, a visual level of 3 and a user level of 5 aims for levels 4 and
            // 5.
            while(playerProfileView.currentVisualLevel < userModel.level)
            {
                executor.Execute(UpdateLevel());
            }
        }

        private IEnumerator UpdateLevel()
        {
            // Read when the coroutine runs, so each run steps up from the view's level at that
            // moment.
            long newLevel = playerProfileView.currentVisualLevel + 1;
            updateLevelProgressSignal.Dispatch(newLevel);
            playerProfileView.UpdateLevel(newLevel);         
            yield return null;
            LevelUpAnalyticsRecord.CreateAndSend(newLevel, filter: EAnalyticsRecordFilter.Turbo);
        }
    }
}

/*
 * Modal that lists rewards and closes on OK. Each enable clears the reward window and hides OK for
 * half a second, then shows it and subscribes OnOk; disable unsubscribes. OK pops the modal and
 * then dispatches RewardWindowDismissedSignal, which MessagePortalMediator answers by going home.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using strange.extensions.mediation.impl;

namespace RalveZa
{
    public class MultipleRewardsView : View
    {
        public UILabel rewardName;
        public InputDetectable okButton;
        public RewardWindowView rewardWindow;

        [Inject]
        public INavigationService uiNavigationService { get; set; }

        [Inject]
        public UpdateExperienceVisualSignal updateExperienceVisualSignal { get; set; }

        [Inject]
        public RewardWindowDismissedSignal rewardWindowDismissedSignal { get; set; }

        protected virtual void OnEnable()
        {
            // Hide the ok button and enable after the spring animation has finished
            // displaying the rewards.
            okButton.gameObject.SetActive(false);
            StartCoroutine(WaitThenActivateOK());
            RemoveAllRewards();
        }

        IEnumerator WaitThenActivateOK()
        {
            // If the object is disabled within 0.5 s, Unity stops this coroutine, so OK never
            // appears or gets its listener.
            yield return new WaitForSeconds(0.5f);

            okButton.gameObject.SetActive(true);
            okButton.inputClickSignal.AddListener(OnOk);
        }

        protected virtual void OnDisable()
        {
            okButton.inputClickSignal.RemoveListener(OnOk);
        }

        protected void OnOk(InputDetectable input)
        {
            uiNavigationService.PopModalView();
            rewardWindowDismissedSignal.Dispatch();
        }

        protected void RemoveAllRewards()
        {
            rewardWindow.ClearCurrentRewards();
        }

        public void SetRewardName(string name)
        {
            rewardName.GetComponent<LocalizedLabel>().SetLabel(name);
        }

        public void UpdateGrid()
        {
            // Asks the reward grid to lay out its cells again on its next update.
            rewardWindow.rewardGrid.repositionNow = true;
        }

        public SpringPanel GetSpringPanel()
        {
            // Returns the first SpringPanel on this object or its children, or null if none
            // exists.
            return GetComponentInChildren<SpringPanel>();
        }
    }
}

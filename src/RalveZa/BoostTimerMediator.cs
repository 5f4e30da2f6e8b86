/*
 * Drives the boost countdown display from injected services. When config is ready or the update
 * signal fires, it hides the waiting indicator, shows the label and pushes the seconds left until
 * the user's currency accelerator end time into the view. The waiting signal does the reverse
 * toggle without touching the time, so the view keeps its last value until the next update.
 */
using UnityEngine;

namespace RalveZa   
{
    public class BoostTimerMediator : ListenerMediator
    {
		[Inject] public BoostTimerView view { get; set; }

        [Inject] public IServerTimeService serverTimeService { get; set; } 
        [Inject] public UpdateBoostTimerSignal updateBoostTimerSignal { get; set; }
        [Inject] public SetBoostToWaitingStatusSignal setBoostToWaitingStatusSignal { get; set; }

        [Inject] public IUserModel userModel { get; set; }

        public BoostTimerMediator()
        {
        }



		protected override void RegisterListeners()
		{
			base.RegisterListeners();
			
			RegisterListener(updateBoostTimerSignal, OnUpdateBoostTimerSignal);
            RegisterListener(setBoostToWaitingStatusSignal, OnSetBoostToWaitingState);
		}
			
		protected override void OnConfigReady()
		{
			base.OnConfigReady();

            view.waitingIndicator.SetActive(false);
            view.boostLabel.gameObject.SetActive(true);

            UpdateView();
		}

        private void OnSetBoostToWaitingState()
        {
            view.waitingIndicator.SetActive(true);
            view.boostLabel.gameObject.SetActive(false);
        }

        private void OnUpdateBoostTimerSignal()
        {
            view.waitingIndicator.SetActive(false);
            view.boostLabel.gameObject.SetActive(true);

            UpdateView();
        }

        private void UpdateView()
        {
            long currTime = serverTimeService.GetServerTimeSinceEpoch();
            long endTime = userModel.currencyAcceleratorEndTime;
            // The millisecond difference is divided by 1000 to get whole seconds, truncating
            // toward zero: end 125000 and now 5000 give 120. An end time already passed gives zero
            // or a negative value, which the view shows as no time left.
            long timeInSec = (long)(endTime - currTime)/1000L;

            view.timeInSecLeft = (int)timeInSec;
        }
    }
}

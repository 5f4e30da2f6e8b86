/*
 * Turns clicks on the exit button into an ExitMatchSignal dispatch, with a reason that depends on
 * what kind of match is running. Listeners are registered after the base registration. The click
 * handler checks for a first-time-user (FTUE), practice or PVE match and falls back to the
 * ordinary match back-button reason.
 */
using UnityEngine;

namespace RalveZa
{
    public class ExitMatchButtonMediator : ListenerMediator
    {
        [Inject]
        public ExitMatchButtonView view { get; set; }

        [Inject]
        public IInventoryService inventoryService { get; set; }

        [Inject]
        public ExitMatchSignal exitMatchSignal { get; set; }

        [Inject]
        public ICurrentMatchService currentMatchService { get; set; }

        protected override void RegisterListeners()
        {
            base.RegisterListeners();
            RegisterListener<BasicButtonView>(view.button.onClickedSignal, OnButtonClicked);
        }

        private void OnButtonClicked(BasicButtonView input)
        {
            // Clicks are dropped while the view component itself is disabled, so nothing is
            // dispatched.
            if (!view.enabled) return;

            // The first true check decides the reason. For example, a match that reports both FTUE
            // and practice dispatches FtueFlow.
            if (currentMatchService.IsFtueMatch())
            {
                var signalParams = new ExitMatchSignalParams(ExitMatchReason.FtueFlow);
                exitMatchSignal.Dispatch(signalParams);
            }
            else if (currentMatchService.IsPracticeMatch())
            {
                var signalParams = new ExitMatchSignalParams(ExitMatchReason.PracticeBackButton);
                exitMatchSignal.Dispatch(signalParams);
            }
            else if (currentMatchService.IsPVEMatch())
            {
                var signalParams = new ExitMatchSignalParams(ExitMatchReason.PVEBackButton);
                exitMatchSignal.Dispatch(signalParams);
            }
            else
            {
                var signalParams = new ExitMatchSignalParams(ExitMatchReason.MatchBackButton);
                exitMatchSignal.Dispatch(signalParams);
            }
        }
    }
}

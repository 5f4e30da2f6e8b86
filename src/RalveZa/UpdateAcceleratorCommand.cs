/*
 * Stores the longest end time among soft-currency accelerators on the user model. It then
 * dispatches the boost timer signal, so listeners read the updated value.
 */
using strange.extensions.command.impl;

namespace RalveZa
{
    public class UpdateAcceleratorCommand : Command
    {
        [Inject]
        public IAcceleratorService acceleratorService { get; set; }
        [Inject]
        public UpdateBoostTimerSignal updateBoostTimerSignal { get; set; }
        [Inject]
        public IUserModel userModel { get; set; }

        public override void Execute()
        {
            userModel.currencyAcceleratorEndTime = acceleratorService.GetLongestEndTime(EAcceleratorType.SoftCurrency);
            updateBoostTimerSignal.Dispatch();
        }
    }
}

namespace RalveZa
{
    /// <summary>
    /// Confirming the window upgrades its unit, as the upgrade button does, and closes the window.
    /// </summary>
    public class UnitCollectionUpgradeWindowMediator : ListenerMediator
    {
        [Inject]
        public UnitCollectionUpgradeWindowView view { get; set; }

        [Inject]
        public UpgradeUnitButtonClickedSignal unitUpgradeButtonClickedSignal { get; set; }

        protected override void RegisterListeners()
        {
            base.RegisterListeners();
            RegisterListener(view.confirmButton.onClickedSignal, OnConfirmClicked);
        }

        private void OnConfirmClicked(BasicButtonView button)
        {
            unitUpgradeButtonClickedSignal.Dispatch(view.entityUpgrade);
            view.genericDialogPresentable.HideView();
        }
    }
}

/*
 * Drives the senso collection grid. When config is ready, it passes the inventory's sorted units
 * to the view, which builds one radio button per unit and reports button changes back here. The
 * first selection the container reports is treated as the initial one and only sets a flag. Each
 * later change to a different button dispatches the equip signal with that unit's selected or
 * default skin. initialSelectionCompleted is the only state, and it is reset on each config load,
 * so a rebuilt grid starts again with a silent first selection.
 */
using System.Linq;

namespace RalveZa
{
    public class SensoDeckCollectionMediator : ListenerMediator
    {
        #region Injections

        [Inject]
        public SensoDeckCollectionView view { get; set; }

        [Inject]
        public IEntityUpgradeService entityUpgradeService { get; set; }

        [Inject]
        public IUnitInventoryService unitInventoryService { get; set; }

        [Inject]
        public IXPService xpService { get; set; }

        [Inject]
        public INavigationService navigationService { get; set; }

        [Inject]
        public IAudioService audioService {get; set;}
        
        [Inject]
        public IUnitDataProvider unitData { get; set; }

        [Inject]
        public IInputService inputService { get; set; }

        [Inject]
        public IPlayerProfileService playerProfileService { get; set; }

        [Inject]
        public IExperienceDataProvider experienceData { get; set; }

        [Inject]
        public EquipUnitButtonClickedSignal equipUnitButtonClickedSignal{ get; set; }
        #endregion

        #region Lifecycle

        protected override void OnConfigReady()
        {
            base.OnConfigReady();
            var allUnits = this.unitInventoryService.sortedUnits.ToArray();
            this.initialSelectionCompleted = false;

            // The callback is wired before UpdateUnits starts building buttons, so any selection
            // the container reports for the new buttons reaches OnSensoSelected.
            this.view.sensoButtonContainer.OnButtonChanged = this.OnSensoSelected;            

            this.view.UpdateUnits(allUnits);
        }

        protected override void RegisterListeners()
        {
            base.RegisterListeners();
            
            RegisterListener(this.view.sensoButtonContainer.buttonsSetSignal, OnButtonsSet);

        }

        #endregion
        
        #region Listeners

        void OnPresenting()
        {
            
        }
        
        void OnHiding()
        {
        }

        private void OnButtonsSet(System.Collections.Generic.List<BaseRadioButtonView> buttons)
        {

        }

        private void OnSensoSelected(BaseRadioButtonView button,bool wasAlreadySelected)
        {
            // Re-clicking the current button is ignored only after the initial selection is done.
            // Before that the call still passes through, so the first report always counts as the
            // initial selection even if its button was already selected.
            if(wasAlreadySelected && this.initialSelectionCompleted) { return; }

            // The cast relies on the container holding only SensoUpgradesSensoButtonView buttons,
            // which SensoDeckCollectionView spawns from its sensoButtonPrefab.
            SensoSelectionChanged((SensoUpgradesSensoButtonView)button);
        }

        private void SensoSelectionChanged(SensoUpgradesSensoButtonView button)
        {
            UnitModel senso = button.associatedUnit;

            var currentUpgrade = this.entityUpgradeService.GetCurrentUpgradeLevelForClass(senso.unitClass);

            UpgradeAvailabityStatus upgradeAvailabilityForSelectedSenso = UpgradeAvailabityStatus.UNAVAILABLE_LOCKED;

            if(currentUpgrade != null)
            {
                upgradeAvailabilityForSelectedSenso = this.entityUpgradeService.GetUpgradeAvailabityStatus (currentUpgrade);
            }

            bool isSensoLocked = upgradeAvailabilityForSelectedSenso == UpgradeAvailabityStatus.UNAVAILABLE_LOCKED;
            
            bool isSensoOwned = this.unitInventoryService.OwnsAnySkins (senso.UnitVo);

            // Skipped on the first pass so that building the grid equips nothing; only later
            // selection changes dispatch the equip signal.
            if (this.initialSelectionCompleted)
            {
                equipUnitButtonClickedSignal.Dispatch (senso.selectedOrDefaultSkin);
            }

            this.initialSelectionCompleted = true;
        }
        #endregion
        
        #region Privates

        /// <summary>
        /// False until SensoSelectionChanged has run once after the latest config load.
        /// </summary>
        private bool initialSelectionCompleted = false;
        
        #endregion
    }
}

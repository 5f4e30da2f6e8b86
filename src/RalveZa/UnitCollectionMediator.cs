/*
 * Mediates one unit collection view. Once configuration is ready, it makes itself the view's
 * selection delegate and injects dependencies into the view's existing data provider component.
 * When the view has a collection container, it also listens for that container's buttons-set
 * signal.
 */
using System.Collections.Generic;
using strange.extensions.injector.api;

namespace RalveZa
{
    public class UnitCollectionMediator : ListenerMediator, IUnitSelectionDelegate 
    {
        [Inject] public IInjectionBinder injectionBinder { get; set; }
        [Inject] public UnitCollectionView view { get; set; }
        [Inject] public IEntityUpgradeService entityUpgradeService { get; set; }
        [Inject] public IUnitInventoryService unitInventoryService { get; set; }
        [Inject] public IXPService xpService { get; set; }
        [Inject] public INavigationService navigationService { get; set; }
        [Inject] public IAudioService audioService { get; set; }
        [Inject] public IUnitDataProvider unitData { get; set; }
        [Inject] public IInputService inputService { get; set; }
        [Inject] public IPlayerProfileService playerProfileService { get; set; }
        [Inject] public IExperienceDataProvider experienceData { get; set; }

        [Inject] public EquipUnitButtonClickedSignal equipUnitButtonClickedSignal { get; set; }

        protected override void OnConfigReady() 
        {
            base.OnConfigReady();

            // The management mediator calls
            // inventoryCollection.unitSelectionDelegate.UnitSelectionChanged, and that call lands
            // in this class's UnitSelectionChanged.
            view.unitSelectionDelegate = this;
            // Fills the Inject properties of the provider object that already exists on the view.
            // The management mediator later calls GetButtonData on it.
            injectionBinder.injector.Inject(view.dataProviderComponent);
        }

        protected override void RegisterListeners()
        {
            base.RegisterListeners();

            // The container is optional, and without it no buttons-set listener is registered.
            if (view.collectionContainer != null) {
                RegisterListener<List<BaseRadioButtonView>>(view.collectionContainer.buttonsSetSignal, OnButtonsSet);
            }
        }

        private void OnButtonsSet(List<BaseRadioButtonView> buttons) 
        {
            if (view.buttonProviderComponent == null) 
            {
                return;
            }
        }

        public void UnitSelectionChanged(UnitCollectionButtonView button) 
        {
        }

    }
}

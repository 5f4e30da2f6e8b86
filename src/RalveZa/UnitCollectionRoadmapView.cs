using strange.extensions.mediation.impl;

namespace RalveZa
{
    /// <summary>
    /// A unit card of the tier progression: its card button shows the unit, a tap on it opens the
    /// unit's details (UnitCollectionRoadmapViewClickedSignal), and a promotion reveals it.
    /// </summary>
    public class UnitCollectionRoadmapView : View
    {
        [Inject]
        public UnitCollectionRoadmapViewClickedSignal clickedSignal { get; set; }

        [Inject]
        public IUnitInventoryService unitInventoryService { get; set; }

        [Inject]
        public IEntityUpgradeService entityUpgradeService { get; set; }

        public UnitCollectionButtonView collectionButtonView;
        public float promotionDuration = 0.5f;

        public UnitCollectionButtonData buttonData { get; private set; }

        protected override void Start()
        {
            base.Start();
            collectionButtonView.baseButton.onClickedSignal.AddListener(OnCardClicked);
        }

        protected override void OnDestroy()
        {
            collectionButtonView.baseButton.onClickedSignal.RemoveListener(OnCardClicked);
            base.OnDestroy();
        }

        public void UpdateValues(UnitCollectionButtonData data)
        {
            buttonData = data;
            collectionButtonView.UpdateValues(data);
        }

        /// <summary>
        /// The card waits edge-on until its promotion turns it face up.
        /// </summary>
        public void PreparePromotionSequence()
        {
            StartCoroutine(collectionButtonView.SetRotate90Degrees(true, 0f));
        }

        public void ExecutePromotionSequence()
        {
            StartCoroutine(collectionButtonView.SetRotate90Degrees(false, promotionDuration));
        }

        /// <summary>
        /// Counts the unit's skins again, towards its next upgrade.
        /// </summary>
        public void SetAchievementInfo(EntityUpgrade upgrade)
        {
            buttonData.numberOfUnitSkinsOwned = unitInventoryService.NumberOfUnitSkinsOwned(upgrade.skinId);
            buttonData.numberOfUnitSkinsRequiredForNextUpgrade = entityUpgradeService.GetNumberOfSkinsRequiredForNextUpgrade(upgrade.classId);
            collectionButtonView.UpdateValues(buttonData);
        }

        private void OnCardClicked(BasicButtonView button)
        {
            clickedSignal.Dispatch(this);
        }
    }
}

using strange.extensions.mediation.impl;

namespace RalveZa
{
    /// <summary>
    /// The window that confirms a unit's upgrade: it shows the upgrade, its confirm button
    /// upgrades (UnitCollectionUpgradeWindowMediator), and a tap outside it cancels.
    /// </summary>
    public class UnitCollectionUpgradeWindowView : View
    {
        public BasePresentableView genericDialogPresentable;
        public InputDetectable cancelInputDetectable;
        public BasicButtonView confirmButton;
        public LocalizedLabel nameLabel;
        public LocalizedLabel costLabel;

        public EntityUpgrade entityUpgrade { get; private set; }

        public void SetEntity(EntityUpgrade upgrade)
        {
            entityUpgrade = upgrade;
            nameLabel.SetLabel(upgrade.product != null ? upgrade.product.name : upgrade.classId);
            costLabel.SetLabel(upgrade.deployCost.ToString());
            genericDialogPresentable.PresentView();
        }
    }
}

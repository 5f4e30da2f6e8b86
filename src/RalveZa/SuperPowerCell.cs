using strange.extensions.mediation.impl;

namespace RalveZa
{
    /// <summary>
    /// One super power revealed by a gacha: its icon, its name and the points it costs.
    /// </summary>
    public class SuperPowerCell : View
    {
        public UITexture icon;
        public LocalizedLabel nameLabel;
        public LocalizedLabel costLabel;

        public void InitWithComponent(SuperPowerComponentVO superPower, IBundledTexturesLibrary bundledTexturesLibrary)
        {
            nameLabel.SetLabel(superPower.name);
            bundledTexturesLibrary.LoadGenericTexture(superPower.icon_id, texture => icon.mainTexture = texture);
        }

        public void SetCost(int cost)
        {
            costLabel.SetLabel(cost.ToString());
        }
    }
}

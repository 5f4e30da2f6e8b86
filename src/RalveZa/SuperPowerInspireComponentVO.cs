namespace RalveZa
{
    /// <summary>
    /// Inspire super power: heal amount and the armor component it grants.
    /// </summary>
    public class SuperPowerInspireComponentVO : SuperPowerComponentVO
    {
        public int heal_amount;

        public string armor_id;

        public override ComponentModel CreateComponentModel(ComponentFactory componentFactory)
        {
            return new SuperPowerInspireComponentModel(this);
        }
    }
}

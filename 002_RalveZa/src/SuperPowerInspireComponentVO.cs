namespace RalveZa
{
    /// <summary>
    /// Inspire super power; it does not override CreateComponentModel.
    /// </summary>
    public class SuperPowerInspireComponentVO : SuperPowerComponentVO
    {
        public int heal_amount;

        public string armor_id;
    }
}

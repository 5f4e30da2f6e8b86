/*
 * Chooses which currencies to update: all, soft only, hard only, or none.
 */
namespace RalveZa
{
    public enum CurrencyUpdateFilter
    {
        UpdateAll,
        SoftOnly,
        HardOnly,
        None,
    }
}
